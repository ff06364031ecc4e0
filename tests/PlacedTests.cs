/*
 * Puts MouseOrbit, SmoothFollow and CombineChildren on objects made inside Host.LoadLevel and
 * checks what one Host.Frame leaves: where the camera sits and faces, and which meshes and
 * materials come out. Each test calls Host.Reset before loading. The level callback fills locals
 * declared in the test, so the assertions can reach the objects it made.
 */
using UnityEngine;
using System.Linq;
using Xunit;

// Scripts that no level of the game holds, placed on plain objects as a level would hold them.
public class PlacedTests {

	/// <summary>
	/// Adds the given component types in the order passed, on a new object with the given name.
	/// </summary>
	static GameObject Place (string name, params System.Type[] components) {
		GameObject go = new GameObject(name);
		foreach (System.Type type in components) go.AddComponent(type);
		return go;
	}

	/// <summary>
	/// Makes a mesh child with one triangle on (0,0,0), (0,1,0) and (1,0,0), placed at a local
	/// position under the parent, with the given material as its only shared material.
	/// </summary>
	static GameObject Child (GameObject parent, Vector3 position, Material material) {
		GameObject child = Place("Child", typeof(MeshFilter), typeof(MeshRenderer));
		child.transform.parent = parent.transform;
		child.transform.localPosition = position;
		child.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.up, Vector3.right }, uv = new Vector2[3], triangles = new[] { 0, 1, 2 } };
		child.renderer.sharedMaterials = new[] { material };
		return child;
	}

	[Fact]
	public void MouseOrbitTurnsAroundTheTargetWithPitchClamped () {
		GameObject target = null, camera = null;
		Host.Reset();
		Host.LoadLevel(() => {
			target = Place("Target");
			target.transform.position = new Vector3(5, 0, 0);
			camera = Place("Camera", typeof(MouseOrbit));
			camera.GetComponent<MouseOrbit>().target = target.transform;
		});
		Host.Mouse(10, 0);
		Host.Frame();
		Assert.Equal(50f, camera.transform.eulerAngles.y, 3);
		Assert.Equal(10f, Vector3.Distance(camera.transform.position, target.transform.position), 3);
		// The distance is 10 and forward is a unit vector, so a dot product above 9.9 means the
		// view's cosine to the target is over 0.99.
		Assert.True(Vector3.Dot(camera.transform.forward, target.transform.position - camera.transform.position) > 9.9f);
		Host.Mouse(0, -100);
		Host.Frame();
		Assert.Equal(80f, camera.transform.eulerAngles.x, 3);
		Host.Mouse(0, 300);
		Host.Frame();
		// eulerAngles reads from 0 to 360, so 280 is a pitch of -80, the mirror of the 80 reached
		// before.
		Assert.Equal(280f, camera.transform.eulerAngles.x, 3);
	}

	[Fact]
	public void SmoothFollowSitsOverTheTargetBySpeed () {
		GameObject target = null, camera = null;
		Host.Reset();
		Host.LoadLevel(() => {
			target = Place("Target", typeof(Rigidbody));
			target.rigidbody.useGravity = false;
			target.rigidbody.velocity = new Vector3(0, 0, -10);
			camera = Place("Camera", typeof(SmoothFollow));
			camera.GetComponent<SmoothFollow>().target = target.transform;
		});
		Host.Frame();
		Vector3 offset = camera.transform.position - target.transform.position;
		Assert.Equal(0f, offset.x, 3);
		// The expectations are written as sums, so the part that comes from the target's speed of
		// 10 stays visible beside the base offset.
		Assert.Equal(30f - 0.2f, offset.y, 3);
		Assert.Equal(-20f + 10f, offset.z, 3);
		Assert.Equal(60f, camera.transform.eulerAngles.x, 3);
	}

	[Fact]
	public void CombineChildrenMergesMeshesThatShareAMaterial () {
		Material rock = new Material { name = "rock" };
		GameObject parent = null, a = null, b = null;
		Host.Reset();
		Host.LoadLevel(() => {
			parent = Place("Parent", typeof(CombineChildren));
			parent.transform.position = new Vector3(10, 0, 0);
			a = Child(parent, new Vector3(0, 0, 1), rock);
			b = Child(parent, new Vector3(0, 0, 2), rock);
		});
		Host.Frame();
		Mesh combined = parent.GetComponent<MeshFilter>().mesh;
		// The vertices come out in the parent's local space: the children at local z 1 and 2 give
		// triangles at z 1 and 2, though the parent sits at x 10. The second triangle's indices
		// are shifted by its three vertices to 3, 4 and 5.
		Assert.Equal(new[] { new Vector3(0, 0, 1), new Vector3(0, 1, 1), new Vector3(1, 0, 1), new Vector3(0, 0, 2), new Vector3(0, 1, 2), new Vector3(1, 0, 2) }, combined.vertices);
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, combined.triangles);
		// sharedMaterials is read and not material, so this checks that the shared rock material
		// itself is used and not a copy of it.
		Assert.Same(rock, parent.renderer.sharedMaterials[0]);
		Assert.False(a.renderer.enabled || b.renderer.enabled);
	}

	[Fact]
	public void CombineChildrenMakesOneChildMeshPerMaterial () {
		GameObject parent = null;
		Host.Reset();
		Host.LoadLevel(() => {
			parent = Place("Parent", typeof(CombineChildren));
			Child(parent, Vector3.zero, new Material { name = "rock" });
			Child(parent, Vector3.one, new Material { name = "ice" });
		});
		Host.Frame();
		GameObject[] combined = parent.GetComponentsInChildren<MeshFilter>().Select(f => f.gameObject).Where(go => go.name == "Combined mesh").ToArray();
		// Names are sorted because the test does not fix the order in which the combined children
		// are made.
		Assert.Equal(new[] { "ice", "rock" }, combined.Select(go => go.renderer.sharedMaterials[0].name).OrderBy(n => n));
		Assert.All(combined, go => Assert.Equal(3, go.GetComponent<MeshFilter>().mesh.vertices.Length));
		// When the materials differ, the combined meshes are children, one per material, and the
		// parent itself gets no MeshFilter.
		Assert.Null(parent.GetComponent<MeshFilter>());
	}
}
