/*
 * A glowing ammo cube. Its glow alpha pulses between 0.5 and 1 and its light range between 10 and
 * 40. Within 200 units it is pulled toward the player cube, and within 30 it is collected. Both
 * removal paths lower GameManager.cubePickups so that LateUpdate spawns a replacement.
 */
using UnityEngine;

public class PickupCube : MonoBehaviour {
	private float newAlpha = 1;
	private float alphaChange = -0.01f;
	private float newRange = 40;
	private float rangeChange = -0.6f;
	private Transform glow;
	private Light light;
	
	private GameManager gameManager;
	private GameObject playerCube;
	
	private PlayerMove playerMove;
	
	private AudioSource[] audioSources;
	private AudioClip flyer_pickup;
	
	// Use this for initialization
	void Start () {
		glow = transform.Find("Sphere");
		light = transform.Find("Light").GetComponent("Light") as Light;
		playerCube = GameObject.Find("PlayerCube");
		playerMove = GameObject.Find("MainCamera").GetComponent<PlayerMove>();
		
		flyer_pickup = (AudioClip)Resources.Load("Audio/flyer_pickup");
		audioSources = GameObject.Find("PlayerCube").GetComponentsInChildren<AudioSource>();
		
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
	}
	
	// Update is called once per frame
	void Update () {
		if (transform.position.y < 0) {
			Destroy(this.gameObject);
			gameManager.cubePickups -= 1;
		}
		
		newAlpha += alphaChange;
		if (newAlpha < 0.5f) {
			alphaChange = +0.01f;
		}
		if (newAlpha > 0.99f) {
			alphaChange = -0.01f;
		}
		newRange += rangeChange;
		if (newRange < 10) {
			rangeChange = +0.6f;
		}
		if (newRange > 40) {
			rangeChange = -0.6f;
		}
		
		glow.renderer.material.color = new Color(glow.renderer.material.color.r, glow.renderer.material.color.g, glow.renderer.material.color.b, newAlpha);
		light.range = newRange;
		
		float myDistance = Vector3.Distance(transform.position, playerCube.transform.position);
		if (myDistance < 200) {
			Vector3 targetDir = playerCube.transform.position - transform.position;
			// The force is targetDir times 350/distance, and targetDir's length equals the
			// distance, so the pull is about 350 at any range. For example, at 100 units moveForce
			// is 3.5.
			float moveForce = 50/myDistance*7;
			if (myDistance > 30) {
				transform.rigidbody.AddForce(targetDir*moveForce);
			} else {
				audioSources[6].PlayOneShot(flyer_pickup, 0.3f);
				
				// This is read before the top-up, so a cube scores 50 only if rockets were already
				// at 12+ and lasers at 50+, and only while time bonus remains. The top-ups can go
				// past those levels: 48 lasers become 60.
				bool ammoFull = playerMove.weaponAmmoCount[4] >= 12 && playerMove.weaponAmmoCount[3] >= 50;
				if (playerMove.weaponAmmoCount[4] < 12) {
					playerMove.weaponAmmoCount[4] += 3;
				}
				if (playerMove.weaponAmmoCount[3] < 50) {
					playerMove.weaponAmmoCount[3] += 12;
				}
				
				if (ammoFull && gameManager.timeBonus > 0) {
					gameManager.score += 50;
				}
				
				Destroy(this.gameObject);
				gameManager.cubePickups -= 1;
			}
		}
	}
}
