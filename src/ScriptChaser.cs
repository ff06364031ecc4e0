/*
 * A homing missile that picks its target at start, then turns toward it and advances each frame at
 * movementSpeed. When the target is gone or 10 s have passed, it spawns an Explode1 effect and
 * removes itself, with flagDestroy stopping a repeat. On hitting a Ship, Block or Terrain it
 * spawns Explode1 and destroys itself, and for ships it passes 60 damage, its ignoreId and that
 * effect to PublicShip.ApplyDamage. That call sets the effect's mode before the effect's Start
 * reads it.
 */
using UnityEngine;

public class ScriptChaser : MonoBehaviour {

	GameObject target;
	public int ignoreId;
	public int targetId;
	float timeActive;
	float waitActive;	
	float timeAlive = 10.0f;
	float timeDestroy;
	float movementSpeed = 260.0f;
	Transform mesh;
	int chaserDamageAmt = 60;
	bool flagDestroy;
	PublicShip other;
		
	// Use this for initialization
	void Start () {
		mesh = transform.FindChild("missile");
		other = GameObject.Find("PublicShip").GetComponent<PublicShip>();
		// A targetId of -1 means the player; any other value is matched against ship ids.
		if(targetId == -1){
			target = GameObject.Find("PlayerCube");	
		}else{
			//find enemy target:
			GameObject[] ships =  GameObject.FindGameObjectsWithTag("Ship");		
			foreach (GameObject ship in ships) {
			  	if(ship.GetComponent<ScriptShip>() == null){
				  continue;
			  	}
				// There is no break, so if several ships share the id, the last one found wins.
				if(ship.GetComponent<ScriptShip>().shipId == targetId){
					target = ship;
				}	  
			}
		}
			
		timeActive = Time.time + waitActive;
		timeDestroy = Time.time + timeAlive;
	}
	
	// Update is called once per frame
	void Update () {

			if(flagDestroy){
				return;
			}
			
	    	if (target == null || Time.time > timeDestroy) {                
				SelfDestroy(Random.Range(1.0f, 3.0f));	
				flagDestroy = true;
		        return;           
		    }        
	       		
		    float targetSpeed = 100.0f;
		    Quaternion targetRotation = Quaternion.LookRotation(target.transform.position - transform.position);
       		// With targetSpeed 100 at 60 fps, t is about 1.67, and Slerp clamps it to 1, so the
       		// missile snaps to face the target each frame.
       		transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, targetSpeed * Time.deltaTime);
			transform.position += (transform.forward * Time.deltaTime * movementSpeed);
	}	
	


	void OnCollisionEnter(Collision collision) {
		Debug.Log("chaser_collide(ignore):" + collision.gameObject.name);
		if(collision.gameObject.tag == "Ship" || collision.gameObject.tag == "Block" || collision.gameObject.tag == "Terrain") {
			Debug.Log("chaser_collide:" + collision.gameObject.name);
			if(Time.time < timeActive){
				return;	
			}
	
			GameObject explode1 = (GameObject) Instantiate(Resources.Load("Explode1"), transform.position, Quaternion.identity);
			// Destroy takes effect at the end of the frame, so the damage call below still runs.
			Destroy(gameObject);
			
			if(collision.gameObject.tag == "Ship"){
				other.ApplyDamage(chaserDamageAmt, collision.gameObject, ignoreId, explode1);
			}

		}
	}
			
			
	void SelfDestroy(float waitSelfDestroy){
				GameObject explode1 = (GameObject) Instantiate(Resources.Load("Explode1"), transform.position, Quaternion.identity);
				Destroy(gameObject);
	}


}
