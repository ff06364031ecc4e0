/*
 * A short-lived explosion effect whose look depends on effect, which the spawner sets before Start
 * runs. Mode 2 hides the three debris spheres and mode 1 turns on the particle system. Start
 * randomizes the debris mass and the sound pitch, plays the boom, and destroys the object after 1
 * s, while Update dims the light each frame.
 */
using UnityEngine;

public class ScriptExplode1 : MonoBehaviour {

	AudioClip soundExplode;
		
	public float radius = 5.0f;
    public float power = 100.0f;
	public int effect = 0;
	// 0 = nothing
	// 1 = large final explode
	// 2 = shield impact

	// Use this for initialization
	void Start () {
		if(effect == 2){
			transform.Find("Sphere1").gameObject.SetActive(false);
			transform.Find("Sphere2").gameObject.SetActive(false);						
			transform.Find("Sphere3").gameObject.SetActive(false);			
		}
			
		// These masses are set even when mode 2 has just deactivated the spheres.
		transform.Find("Sphere1").GetComponent<Rigidbody>().mass = Random.Range(0.25f, 1.0f);
		transform.Find("Sphere2").GetComponent<Rigidbody>().mass = Random.Range(0.25f, 1.0f);
		transform.Find("Sphere3").GetComponent<Rigidbody>().mass = Random.Range(0.25f, 1.0f);

		soundExplode = (AudioClip) Resources.Load("Audio/boom");
		Vector3 explosionPos = transform.position;
        Collider[] colliders = Physics.OverlapSphere(explosionPos, radius);
        foreach (Collider hit in colliders) {
        }		
		audio.pitch = Random.Range(0.9f, 1.1f);       
  		audio.PlayOneShot(soundExplode, 0.5f);
		
		if(effect==1){
			transform.Find("Particle System").gameObject.SetActive(true);
		}
		
		Destroy(this.gameObject, 1.0f);
	}
	
	// Update is called once per frame
	void Update () {
			// At 60 fps the light loses about 2.4 intensity and 18 range over the object's 1 s
			// lifetime.
			transform.light.intensity -= 0.04f;
			transform.light.range -= 0.3f;
	}
}
