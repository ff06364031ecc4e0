/*
 * A spinning pickup that chooses an ammo type and amount and shows the matching material. On
 * contact with the Player it either adds ammo to PlayerMove or, for type 4, asks CreateShape to
 * build more blocks.
 */
using UnityEngine;

public class PickupAmmo : MonoBehaviour {
	public Material[] myMats;
	
	AudioClip soundPickup;
	
	int ammoType;
	int ammoCount;
	PlayerMove playerState;
	CreateShape createShape;
	
	// Use this for initialization
	void Start () {
		// Integer Random.Range excludes the max, so ammoType is 1–4 and ammoCount is 6–11. Type n
		// uses myMats[n−1].
		ammoType = Random.Range(1, 5);
		ammoCount = Random.Range(6, 12);
		
		if (ammoType == 1) {
			transform.renderer.material = myMats[0];
		} else if (ammoType == 2) {
			transform.renderer.material = myMats[1];		
		} else if (ammoType == 3) {
			transform.renderer.material = myMats[2];		
		} else if (ammoType == 4) {
			transform.renderer.material = myMats[3];
		} else if (ammoType == 5) {
			transform.renderer.material = myMats[4];
		} else if (ammoType == 6) {
			transform.renderer.material = myMats[5];		
		}
		soundPickup = (AudioClip)Resources.Load("Audio/doopickup");
		createShape = GameObject.Find("CreateShape").GetComponent<CreateShape>();
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 rotSpeed = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y+0.5f, transform.eulerAngles.z);
		transform.eulerAngles = rotSpeed;
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.tag == "Player") {
			playerState = other.GetComponentInChildren<PlayerMove>();
			if (ammoType == 4) {
				//Cube block create
				createShape.MakeBlock(Random.Range(3,6));
			} else if (playerState.weaponAmmoCount[ammoType] < playerState.weaponAmmoMax[ammoType]) {
				// Ammo is added only while below the cap and is then clamped. For example, count
				// 45, cap 50 and amount 8 gives 53, which is cut to 50.
				playerState.weaponAmmoCount[ammoType] += ammoCount;
				if (playerState.weaponAmmoCount[ammoType] > playerState.weaponAmmoMax[ammoType]) {
					playerState.weaponAmmoCount[ammoType] = playerState.weaponAmmoMax[ammoType];
				}
			}
			
			audio.PlayOneShot(soundPickup, 1.0f);
			Destroy(this.gameObject, 2.0f);
			// Disabling the collider stops repeat triggers, while the 2 s delayed Destroy keeps
			// the object alive as the pickup sound plays.
			collider.enabled = false;
		}
	}
}
