/*
 * Plays three music layers. Every 5.8 s, each of three AudioSources plays its clip once at the
 * volume held in sounds, and each volume drops by 0.0001 per frame while it is above zero.
 */
using UnityEngine;

public class GameMusic : MonoBehaviour {

	private float waitPlay1 = 5.8f;
	private float timePlay1;

	private AudioSource[] audioSources;
	private AudioClip sound1;
	private AudioClip sound2;
	private AudioClip sound3;
	public float[] sounds;

	// Use this for initialization
	void Start () {
		// sounds needs at least three entries. At that decay rate, a volume of 1 fades to 0 after
		// 10,000 frames.
		sounds[0] = 0;
		sounds[1] = 0;
		sounds[2] = 0;
		audioSources = GetComponents<AudioSource>();
		sound1 = (AudioClip)Resources.Load("Audio/1_beat");
		sound2 = (AudioClip)Resources.Load("Audio/1_bass");
		sound3 = (AudioClip)Resources.Load("Audio/1_synth");
	}
		
	// Update is called once per frame
	void Update () {
		for (int i = 0; i < 3; i++) {
			if (sounds[i] > 0) {
				sounds[i] -= 0.0001f;
			}
		}
		//Play loops 1
		if (Time.time > timePlay1) {
			timePlay1 = Time.time + waitPlay1;
			
			audioSources[0].PlayOneShot(sound1, sounds[0]);
			audioSources[1].PlayOneShot(sound2, sounds[1]);
			audioSources[2].PlayOneShot(sound3, sounds[2]);
		}
	}
}
