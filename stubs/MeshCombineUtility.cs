// Replacement for the engine's standard-assets mesh combiner that CombineChildren calls, written
// from its caller: it merges the instances into one mesh.
using UnityEngine;
using System.Collections.Generic;

public class MeshCombineUtility {

	public struct MeshInstance {
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	// Each instance adds all its vertices, moved through its matrix, its uv, and the triangles of
	// its sub-mesh, offset to where its vertices start. Strips are not made: the triangles stay
	// a plain list either way.
	public static Mesh Combine (MeshInstance[] combines, bool generateStrips) {
		List<Vector3> vertices = new List<Vector3>();
		List<Vector2> uv = new List<Vector2>();
		List<int> triangles = new List<int>();
		foreach (MeshInstance combine in combines) {
			int offset = vertices.Count;
			foreach (Vector3 vertex in combine.mesh.vertices)
				vertices.Add(combine.transform.MultiplyPoint(vertex));
			uv.AddRange(combine.mesh.uv);
			foreach (int index in combine.mesh.GetTriangles(combine.subMeshIndex))
				triangles.Add(index + offset);
		}
		Mesh mesh = new Mesh();
		mesh.name = "Combined Mesh";
		mesh.vertices = vertices.ToArray();
		mesh.uv = uv.ToArray();
		mesh.triangles = triangles.ToArray();
		return mesh;
	}
}
