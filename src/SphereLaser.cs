/*
 * Moves a projectile fired by a ship. Start sets its sound, size, speed and damage from shipSize
 * and team, and schedules its destruction after 3 seconds. Update flies it forward once its wait
 * delay has passed. The first qualifying collision spawns an explosion and removes the projectile;
 * if it hit a ship, the damage goes to PublicShip.ApplyDamage.
 */
using UnityEngine;

public class SphereLaser : MonoBehaviour {

	private AudioClip soundFire;

	public int team;
	public int ignoreId;
	public int shipSize;
	public float wait;
	private float timeWait;
	private float movementSpeed = 1500f;
	private int laserDamageAmt = 20;
	private PublicShip other;

	// Use this for initialization
	void Start () {
		timeWait = Time.time + wait;
		int ransound = Random.Range(1,5);// final value is exclusive, use 5 to get to 4
		if(ransound == 1){
			soundFire = (AudioClip) Resources.Load("Audio/afire1");
		}
		if(ransound == 2){
			soundFire = (AudioClip) Resources.Load("Audio/afire2");
		}
		if(ransound == 3){
			soundFire = (AudioClip) Resources.Load("Audio/afire3");
		}
		if(ransound == 4){
			soundFire = (AudioClip) Resources.Load("Audio/afire4");
		}
		audio.clip = soundFire;
		audio.pitch = Random.Range(0.8f,1.3f);
		audio.Play();
		// Only sizes 2, 4 and 6 are handled; any other size keeps 20 damage, 1500 speed and the
		// random pitch. These pitch settings come after Play and replace the random pitch.
		if(shipSize == 2){
			laserDamageAmt = 20;
			movementSpeed = 1500f;
			transform.GetComponent<AudioSource>().pitch = 1f;
			transform.localScale = new Vector3(10f,10f,10f);
		}
		if(shipSize == 4){
			laserDamageAmt = 40;
			movementSpeed = 1400f;
			transform.GetComponent<AudioSource>().pitch = 0.75f;
			transform.localScale = new Vector3(20f,20f,20f);
		}
		if(shipSize == 6){
			laserDamageAmt = 60;
			movementSpeed = 1300f;
			transform.GetComponent<AudioSource>().pitch = 0.5f;
			transform.localScale = new Vector3(30f,30f,30f);
		}
		if(shipSize == 2){
			transform.GetComponent<TrailRenderer>().startWidth = 10f;
		}
		if(shipSize == 4){
			transform.GetComponent<TrailRenderer>().startWidth = 30f;
		}
		if(shipSize == 6){
			transform.GetComponent<TrailRenderer>().startWidth = 50f;
		}
		// Team 1 swaps the default trail for the GreenTrail child, sized the same way.
		if(team == 1){
			transform.GetComponent<TrailRenderer>().enabled = false;
			transform.Find("GreenTrail").GetComponent<TrailRenderer>().enabled = true;
			if(shipSize == 2){
				transform.Find("GreenTrail").GetComponent<TrailRenderer>().startWidth = 10f;
			}
			if(shipSize == 4){
				transform.Find("GreenTrail").GetComponent<TrailRenderer>().startWidth = 30f;
			}
			if(shipSize == 6){
				transform.Find("GreenTrail").GetComponent<TrailRenderer>().startWidth = 50f;
			}
		}
		Destroy (gameObject, 3f);
		other = GameObject.Find("PublicShip").GetComponent<PublicShip>();
	}

	// Update is called once per frame
	void Update () {
		if(Time.time >= timeWait){
			// Moves along its forward axis at movementSpeed units per second; at 1500 with zero
			// wait, it covers about 4500 units before the 3-second destroy.
			transform.position += transform.forward*Time.deltaTime*movementSpeed;
		}
	}
	
	void OnCollisionEnter(Collision collision) {
		// Passes through start cubes, other lasers and rockets, the ship whose shipId equals
		// ignoreId, ships already below zero health, and the Player when ignoreId is -1.
		if(collision.gameObject.tag.Equals("CubeStart")){
			return;
		}
		if(collision.gameObject.tag.Equals("Laser")){
			return;
		}
		if(collision.gameObject.tag.Equals("Rocket")){
			return;
		}
		if(collision.gameObject.tag.Equals("Ship")){
			if(ignoreId == collision.gameObject.GetComponent<ScriptShip>().shipId){
				return;
			}	
            if(collision.gameObject.GetComponent<ScriptShip>().health < 0) {
                return;
            }
		}
		if(collision.gameObject.tag.Equals("Player") && ignoreId == -1){
			return;
		}

		// The explosion is passed to ApplyDamage together with the firer's id.
		GameObject goexplosion = (GameObject) Instantiate(Resources.Load("Explode1"), this.transform.position, Quaternion.identity);
		Destroy (gameObject);
		if (collision.gameObject.tag.Equals("Ship")) {
            other.ApplyDamage(laserDamageAmt,collision.gameObject,ignoreId,goexplosion);
		}
	
	}
}
