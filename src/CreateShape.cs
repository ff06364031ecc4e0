/*
 * Spawns the floating rock blocks of the play field. Start finds the GameManager and the
 * PlayerCube, then builds 80 blocks, and other code can call MakeBlock later to add more.
 * MakeBlock draws positions from the GameManager's field size and asks CheckBlock to test each one
 * against every object tagged Block, so blocks placed earlier limit where later ones may go. Each
 * block gets a kinematic Rigidbody, a hand-built mesh, a convex MeshCollider and sometimes a
 * pickup child.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreateShape : MonoBehaviour {
	public Texture[] myTextures;
	
	private GameManager gameManager;
	private GameObject playerCube;
	private AudioClip collision;
	private AudioClip bigexplosion;
			
	// Use this for initialization
	void Start () {
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		playerCube = GameObject.Find("PlayerCube");
		
		collision = (AudioClip)Resources.Load("Audio/collision");
		bigexplosion = (AudioClip)Resources.Load("Audio/bigexplosion");
		
		//Make block
		MakeBlock(80); 
	}
		
	void FixedUpdate () {
		
	}
	
	float PlayerDistance (Vector3 position) {
		float myDistance = Vector3.Distance(position, playerCube.transform.position);
			
		return myDistance;
	}

	/// <summary>
	/// Returns 0 when a spot is accepted and 1 when it must be redrawn. A downward ray of length
	/// 1000 must hit some collider, and no tagged block may lie within 300 units. The height
	/// argument is not read.
	/// </summary>
	int CheckBlock (Vector3 position, float height) {
		int doMake = 0;
		RaycastHit hit = new RaycastHit();
		Physics.Raycast(new Vector3(position.x, position.y, position.z), Vector3.down, out hit, 1000);
		if (hit.transform == null) {
			doMake = 1;
			return doMake;
		}
		
		// The list includes the block being placed, because it is already tagged and still sits at
		// the origin. Points within 300 units of the origin are therefore rejected as well.
		GameObject[] blockList = GameObject.FindGameObjectsWithTag("Block");
		
		foreach(GameObject other in blockList) {
			float myDistance2 = Vector3.Distance(new Vector3(position.x, position.y, position.z), other.transform.position);
			if (myDistance2 < 300) {
				doMake = 1;
				return doMake;			
			}
		}
				
		return doMake;
	}
					
	public void MakeBlock (int blockCount) {

	for (int i = 0; i < blockCount; i++) {
		GameObject mygo = new GameObject("myGo"+i.ToString());
		mygo.AddComponent("Rigidbody");
		mygo.transform.rigidbody.useGravity = false;
		mygo.transform.rigidbody.isKinematic = true;
		mygo.transform.rigidbody.freezeRotation = true;
		mygo.transform.rigidbody.mass = 10000;
		mygo.tag = "Block";
		
		//current dimensions
		float blockHeight = Random.Range(200f, 400f); 
		
		//random setup
		float blockZ = Random.Range(-6500f, 500f);
		// With the default fieldHeight of 1000 the height falls between 5 and 700, and x spans
		// ±900 with the default fieldWidth of 1000.
		float blockY = Random.Range(5, gameManager.fieldHeight - 300);
		float blockX = Random.Range(-1f * (gameManager.fieldWidth-100), gameManager.fieldWidth-100);
		bool checkPass = false;
		while (checkPass == false) {
			float testCheck = CheckBlock(new Vector3(blockX, blockY, blockZ), blockHeight);
			if (testCheck == 0) {
				checkPass = true;
			} else {
				blockZ = Random.Range(-6500f, 500f);
				blockY = Random.Range(5, gameManager.fieldHeight - 300);
				blockX = Random.Range(-1f * (gameManager.fieldWidth-100), gameManager.fieldWidth-100);
			}
		}
		
		float blockRotationY = Random.Range(-5f, 5f);
		Vector3 blockCenter = new Vector3(0,0,0f);
		
		mygo.transform.position = new Vector3(blockX, blockY, blockZ);
			
		mygo.AddComponent("MeshFilter");
		mygo.AddComponent("MeshRenderer");
		
		mygo.AddComponent("AudioSource");
		
		MeshRenderer mr = mygo.GetComponent<MeshRenderer>();
		
		mr.renderer.material.mainTexture = (Texture2D)Resources.Load("rockWall4_diffuse");
		mr.renderer.material.mainTextureScale = new Vector2(1f, 3f);
		
		float newShade = Random.Range(0f, 1f);
		float shadeRGB = Random.Range(0.2f, 1f);
		mr.renderer.material.SetColor("_Color", new Color(shadeRGB, shadeRGB, shadeRGB));			
			
		MeshFilter filter = mygo.GetComponent<MeshFilter> ();
		// Reading filter.mesh gives the new filter its own mesh instance, and sharedMesh returns
		// that same mesh for the build below.
		filter.mesh.Clear();		
		
		if(filter == null) {
			Debug.LogError ("MeshFilter not found!");
			return;
		}
		
		float meshDensity = Random.Range(20f, 40f);
		float meshWide = Random.Range(20f, 40f);
		int splitDirection = Random.Range(0, 2);
		
		Mesh mesh = filter.sharedMesh;
		
		mesh.Clear();

		// Each of the six faces has four vertices of its own, so RecalculateNormals gives every
		// face flat normals. The base spans meshDensity in x and the top spans twice that, so the
		// block leans. With meshDensity 30 and blockHeight 300, the base runs from x 0 to 30 and
		// the top from x 0 to 60.
		mesh.vertices = new Vector3[] {
			new Vector3(0, 0, 0), //0
			new Vector3(meshDensity, 0, 0), //1
			new Vector3(meshDensity*2, blockHeight, 0), //2		
			new Vector3(0, blockHeight, 0), //3

			new Vector3(meshDensity, 0, 0), //4
			new Vector3(meshDensity, 0, meshWide), //5
			new Vector3(meshDensity*2, blockHeight, meshWide), //6		
			new Vector3(meshDensity*2, blockHeight, 0), //7
		
			new Vector3(meshDensity, 0, meshWide), //8
			new Vector3(0, 0, meshWide), //9
			new Vector3(0, blockHeight, meshWide), //10		
			new Vector3(meshDensity*2, blockHeight, meshWide), //11

			new Vector3(0, 0, meshWide), //12
			new Vector3(0, 0, 0), //13
			new Vector3(0, blockHeight, 0), //14		
			new Vector3(0, blockHeight, meshWide), //15

			new Vector3(0, blockHeight, 0), //16
			new Vector3(meshDensity*2, blockHeight, 0), //17
			new Vector3(meshDensity*2, blockHeight, meshWide), //18		
			new Vector3(0, blockHeight, meshWide), //19

			new Vector3(0, 0, 0), //20
			new Vector3(0, 0, meshWide), //21
			new Vector3(meshDensity, 0, meshWide), //22
			new Vector3(meshDensity, 0, 0), //23			
						
		};
			
		int meshCount = 6;
		
		List<int> triangles = new List<int>(); //make your triangle list;
		List<Vector2> UVindex = new List<Vector2>();
		
		// Face j owns vertices 4j to 4j+3 and adds two triangles, 0-2-1 and 0-3-2, so the six
		// faces give 36 indices and 24 UVs.
		for (int j = 0; j < meshCount; j ++) {		  
			int offsetvert = j*4;
		  
		  //vertex 0,1,2,3 -> triangle 0,2,1,0,3,2
		   //OR, for back face, flip the triangles. i.e. 0,1,2,0,2,3 -> 0,2,1,0,3,2

		  triangles.Add(0 + offsetvert);
		  triangles.Add(2 + offsetvert);
		  triangles.Add(1 + offsetvert);
		  triangles.Add(0 + offsetvert);
		  triangles.Add(3 + offsetvert);
		  triangles.Add(2 + offsetvert);
		  
		UVindex.Add(new Vector2(0, 0));
		UVindex.Add(new Vector2(1f, 0));
		UVindex.Add(new Vector2(1f, 1f));
		UVindex.Add(new Vector2(0, 1));
		}
		
		mesh.triangles = triangles.ToArray();
		mesh.uv = UVindex.ToArray();
		
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		mesh.Optimize();
		
		mygo.AddComponent("MeshCollider");
		mygo.GetComponent<MeshCollider>().sharedMesh = null;
		mygo.GetComponent<MeshCollider>().sharedMesh = filter.mesh;
		mygo.GetComponent<MeshCollider>().convex = true;

		//Random pickup on block
		int ammoRandom = Random.Range(0, 10);
		if (ammoRandom <= 2) {
			string newPickup = "LightKick";
			if (mygo.transform.position.y >= 200) {
				newPickup = "LightSnare";
			}
			if (mygo.transform.position.y >= 300) {
				newPickup = "LightHats";
			}
			
			GameObject pickupAmmo = (GameObject)Instantiate(Resources.Load(newPickup), new Vector3(-10, 30, 0), Quaternion.identity);
			pickupAmmo.transform.parent = mygo.transform;
			// The pickup is parented to the block and placed in local space, so it sits mid-height
			// and mid-base, one unit in front of the z=0 face. The position given to Instantiate
			// is overwritten.
			pickupAmmo.transform.localPosition = new Vector3(meshDensity/2, blockHeight/2, -1);
		};		

		}
	}
}
