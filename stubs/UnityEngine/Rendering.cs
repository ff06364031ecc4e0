// Stand-in for the Unity engine, which is not rebuilt: rendering and sound are not done; their
// components and assets only hold the values the scripts set on them.
using System;
using System.Linq;

namespace UnityEngine {
	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class AudioClip : Object { }

	public class Material : Object {
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureScale = new Vector2(1, 1);
		public Material() { }
		public Material(Material source) {
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureScale = source.mainTextureScale;
		}
		/// <summary>
		/// Only _Color is kept, and any other property name is ignored; Unity stores the value
		/// under that name.
		/// </summary>
		public void SetColor(string propertyName, Color value) {
			if (propertyName == "_Color") color = value;
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];
		bool ownMaterial;
		internal override void Cloned() {
			sharedMaterials = (Material[])sharedMaterials.Clone();
			ownMaterial = false;
		}
		// As in Unity, reading material gives this renderer its own copy of the first material.
		public Material material {
			get {
				if (sharedMaterials.Length == 0) sharedMaterials = new Material[1];
				if (!ownMaterial) sharedMaterials[0] = sharedMaterials[0] == null ? new Material() : new Material(sharedMaterials[0]);
				ownMaterial = true;
				return sharedMaterials[0];
			}
			set {
				if (sharedMaterials.Length == 0) sharedMaterials = new Material[1];
				sharedMaterials[0] = value;
				ownMaterial = false;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer {
		public Vector3[] positions = new Vector3[2];
		internal override void Cloned() { base.Cloned(); positions = (Vector3[])positions.Clone(); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class TrailRenderer : Renderer {
		public float startWidth = 1f;
		public float time = 5f;
	}

	public class Mesh : Object {
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		// Meshes here are made from a single triangle list, so each has one sub-mesh.
		public int subMeshCount { get { return 1; } }
		public int[] GetTriangles(int submesh) { return triangles; }
		public void Clear() {
			vertices = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}
		/// <summary>
		/// Normals and bounds are not computed in this stub, though Unity computes them; Collider
		/// uses LocalBox, which works its box out from the vertices.
		/// </summary>
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
		public void Optimize() { }

		Vector3[] boxVertices;
		Vector3 boxMin, boxMax;
		internal bool LocalBox(out Vector3 min, out Vector3 max) {
			if (boxVertices != vertices && vertices.Length > 0) {
				boxVertices = vertices;
				boxMin = new Vector3(vertices.Min(v => v.x), vertices.Min(v => v.y), vertices.Min(v => v.z));
				boxMax = new Vector3(vertices.Max(v => v.x), vertices.Max(v => v.y), vertices.Max(v => v.z));
			}
			min = boxMin;
			max = boxMax;
			return vertices.Length > 0;
		}
	}

	public class MeshFilter : Component {
		public Mesh sharedMesh;
		public Mesh mesh {
			get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; }
			set { sharedMesh = value; }
		}
	}

	public class Light : Behaviour {
		public float intensity = 1f;
		public float range = 10f;
		public Color color = Color.white;
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public static Camera main {
			get { return Host.scene.Where(go => go.tag == "MainCamera" && go.activeInHierarchy).Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}
		// The screen is taken as 4:3; the near plane as the camera's position.
		public Ray ViewportPointToRay(Vector3 position) {
			float tan = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			Vector3 local = new Vector3((position.x * 2f - 1f) * tan * 4f / 3f, (position.y * 2f - 1f) * tan, 1f);
			return new Ray(transform.position, transform.TransformDirection(local));
		}
	}

	public class GUIText : Behaviour {
		public string text = "";
	}

	public class GUITexture : Behaviour {
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public void Play() { }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public static class AudioSettings {
		/// <summary>
		/// Gives the game clock Time.time; in Unity, dspTime is the audio system's own clock in
		/// seconds.
		/// </summary>
		public static double dspTime { get { return Time.time; } }
	}
}
