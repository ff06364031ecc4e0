/*
 * Plays a pickup sound when the player enters this trigger and stores the player's speed divided
 * by 100 in slot sphereId of GameMusic.sounds.
 */
using UnityEngine;

public class SphereMusic : MonoBehaviour {

	GameMusic gameMusic;
	public int sphereId;
	private AudioClip pickup;
	
	// Use this for initialization
	void Start () {
		GameObject go = GameObject.Find("GameMusic");
		gameMusic = go.GetComponent<GameMusic>();
		pickup = (AudioClip) Resources.Load("Audio/doopickup");
	}
	
	// Update is called once per frame
	void Update () {

	}  
	
	void OnTriggerEnter(Collider other) {
		Debug.Log(other.tag);
        if(other.tag.Equals("Player")){
			audio.PlayOneShot(pickup);
			// For example, a speed of 250 stores 2.5.
			gameMusic.sounds[sphereId] = other.rigidbody.velocity.magnitude/100f;
		}
	}
}
