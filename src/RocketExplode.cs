/*
 * A physics-driven rocket that plays a launch sound, pushes itself forward each physics step under
 * a flickering light, and detonates on touching a Ship, Block or Terrain collider. Turning off the
 * Cylinder mesh's renderer marks it as spent: FixedUpdate then stops thrusting and OnTriggerEnter
 * ignores further contacts. Explode plays the blast, turns the light red and wide, stops the body,
 * spawns the explosion prefab and destroys the rocket 1.2 s later. After 6 s the rocket is removed
 * even without a hit.
 */
using UnityEngine;
using System.Collections;

public class RocketExplode : MonoBehaviour {
	
	AudioSource[] audioSources;
	AudioClip soundLaunch;
	AudioClip soundRocketExplode;
	Light[] lightSources;
	float timeActive;
	float waitActive;	
	float waitDestroy = 6.0f;
	float timeDestroy;
	float radius = 20.0f;
	float power = 10000.0f;
	
	Transform mesh;
	
	// Use this for initialization
	void Start () {
		audioSources = GetComponents<AudioSource>();
		soundLaunch = (AudioClip) Resources.Load("Audio/rocket_launch");
        audioSources[0].PlayOneShot(soundLaunch, 1.0f);
		soundRocketExplode = (AudioClip) Resources.Load("Audio/rocket_explode");  

		// waitActive is never assigned here, so it stays zero and the rocket is armed from its
		// first frame.
		timeActive = Time.time + waitActive;
		timeDestroy = Time.time + waitDestroy;
		lightSources = GetComponentsInChildren<Light>();
		mesh = transform.FindChild("Cylinder");		
	}
	
	void FixedUpdate () {
                	
		if(Time.time > timeDestroy){
			Destroy(this.gameObject, 1.2f);	
		}

		if(!mesh.renderer.enabled){
			return;								
		}
		
		// Force is applied along the rocket's own forward axis each physics step, so its thrust
		// follows its facing.
		GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * 150.0f);
		// A new random intensity every step makes the light flicker.
		lightSources[0].light.intensity = Random.Range(0.1f, 5.0f);		
	}

	
	IEnumerator WaitLight() {
 		yield return new WaitForSeconds(0.2f);
		lightSources[0].light.enabled = false;
	}	

		
	IEnumerator WaitExplode() {
 		yield return new WaitForSeconds(0.0f);
		// Detonate:
		Explode();
	}	
	
	// --- end coroutines	

	
	
	void Explode(){
			audioSources[0].PlayOneShot(soundRocketExplode, 1.0f);	
			//setup scene for light effect show:
			lightSources[0].light.color = Color.red;
			lightSources[0].light.range = 100.0f;
			// The light turns off 0.2 s later, well inside the 1.2 s before the object is
			// destroyed.
			StartCoroutine(WaitLight());
			//stop moving
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			//explode:
    		Destroy(this.gameObject, 1.2f);	
			mesh.renderer.enabled = false;
			Vector3 explosionPos = transform.position;				
			GameObject explosion = (GameObject) Instantiate(Resources.Load("explosion"),explosionPos,Quaternion.identity);
	}
	
	
	// timestamp collision, if greater than current time then BOOM:
	void OnTriggerEnter(Collider other) {
			if(other.tag == "Ship" || other.tag == "Block" || other.tag == "Terrain") {
				if(!mesh.renderer.enabled){
					return;								
				}		
				
				if(Time.time < timeActive){
					return;					
				}
	
					// The mesh is hidden before detonation so that a second contact, arriving
					// before the coroutine runs, hits the check above and returns.
					mesh.renderer.enabled = false;
					StartCoroutine(WaitExplode());


			}
	}

	

}
