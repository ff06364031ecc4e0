using UnityEngine;
using System.Collections;

// This is useful for optimizing. CPUs like making few draw calls on lots of data instead of
// lots of draw calls each on small data.
// In order for meshes to be combined, they need to have the same material.
[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour {

	// Usually rendering with triangle strips is faster.
	// However when combining objects with very low triangle counts, it can be faster to use triangles.
	// Best is to try out both settings.
	public bool generateTriangleStrips = true;

	// Use this for initialization
	void Start () {
		// Filter all meshes by their materials, first. 
		Component[] filters = GetComponentsInChildren (typeof(MeshFilter));
		// Maps each child's world space into this object's local space, so the combined mesh lines
		// up under this transform.
		Matrix4x4 myTransform = transform.worldToLocalMatrix;	
		Hashtable materialToMesh = new Hashtable ();
				
		for (int i=0;i<filters.Length;i++) {
			MeshFilter filter = ((MeshFilter)(filters[i]));		
			Renderer curRenderer = filters[i].renderer;
			MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance ();
			instance.mesh = filter.sharedMesh;
			// Disabled renderers and filters without a mesh are skipped and keep their current
			// state.
			if (curRenderer != null && curRenderer.enabled && instance.mesh != null) {
				instance.transform = myTransform * filter.transform.localToWorldMatrix;		
				Material[] materials = curRenderer.sharedMaterials;
				for (int m=0;m<materials.Length;m++) {
					// When there are more materials than submeshes, the extra materials reuse the
					// last submesh. Three materials on a 2-submesh mesh give indices 0, 1, 1.
					instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);
					
					// Groups are keyed by material reference, so equal-looking but distinct
					// materials stay apart.
					ArrayList objects = (ArrayList)materialToMesh[materials[m]];
					if (objects != null) {
						objects.Add(instance);
					}
					else {
						objects = new ArrayList ();
						objects.Add(instance);
						materialToMesh.Add(materials[m], objects);					
					}						
				}
				// Hides the source renderer so its geometry is not drawn twice next to the
				// combined mesh.
				curRenderer.enabled = false;
			}		
		}
		
		foreach (DictionaryEntry de in materialToMesh) {
			ArrayList elements = (ArrayList)de.Value;
			MeshCombineUtility.MeshInstance[] instances = (MeshCombineUtility.MeshInstance[])elements.ToArray(typeof(MeshCombineUtility.MeshInstance));
			
			// We have a maximum of one material, so just attach the mesh to our own game object
			if (materialToMesh.Count == 1) {
				// Make sure we have a mesh filter & renderer
				if (GetComponent(typeof(MeshFilter)) == null)
					gameObject.AddComponent(typeof(MeshFilter));
				if (!GetComponent("MeshRenderer"))
					gameObject.AddComponent<MeshRenderer>();
					
				MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
				renderer.material = (Material)de.Key;
				renderer.enabled = true;
			}		
 			// We have multiple materials to take care of, build one mesh / gameobject for each material
			// and parent it to this object
			else {
				// An identity local transform is required because the vertices are already in this
				// object's local space.
				GameObject go = new GameObject ("Combined mesh");
				go.transform.parent = transform;
				go.transform.localScale = Vector3.one;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localPosition = Vector3.zero;
				go.AddComponent(typeof(MeshFilter));
				go.AddComponent<MeshRenderer>();
				go.renderer.material = (Material)de.Key;
				MeshFilter filter = (MeshFilter)go.GetComponent(typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
			}
		}       
	}
}
