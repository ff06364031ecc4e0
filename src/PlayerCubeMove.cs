/*
 * Keeps one persistent player body alive across scene loads and, each frame, damps its speed above
 * 250 unless PlayerMove's boost window is open. It also clamps its position to a box built from
 * GameManager's field size, samples its velocity every 0.1 s into lastVel, and fades lights tagged
 * LightKick, LightSnare and LightHats. A collision with a Block, Ship or Terrain object takes that
 * sampled velocity as a crash volume, damages a hit ship through PublicShip, and above speed 40
 * shows the PlaneFX marker and runs Explode on nearby enemies.
 */
using UnityEngine;

public class PlayerCubeMove : MonoBehaviour {
	
	/// <summary>
	/// The first object to run Awake claims this, and any later copy destroys itself, so the static
	/// always points at the survivor.
	/// </summary>
	public static PlayerCubeMove instance;
	private AudioSource[] audioSources;
	private AudioClip boom;
	
	private double kick1Trig;
	private double snare1Trig;
	private double hats1Trig;
	private double waitKick1Trig = 0.925;
	private double waitSnare1Trig = 1.85;
	private double waitHats1Trig = 1.85;
	
	private PlaneFX planeFX;
	/// <summary>
	/// Collision handling reads this snapshot, not the live velocity, so the speed it uses dates
	/// from up to waitLastVel seconds before contact.
	/// </summary>
	public Vector3 lastVel;
	private float waitLastVel = 0.1f;
	private float timeLastVel;
			
	private Light lightSnare;
	private Light lightHats;
	
	private PlayerMove playerMove;

	private GameObject[] gosLightKick;
	private GameObject[] gosLightSnare;
	private GameObject[] gosLightHats;

	private GameManager gameManager;
	private PublicShip other;
	
	/// <summary>
	/// Base blast radius, scaled per blast by explodeSize, and the fixed force given to
	/// AddExplosionForce.
	/// </summary>
	private float radius = 500.0f;
	private float power = 10000.0f;
	
	void Awake() {
		
		if(instance) {
			Debug.Log("destroy");
			DestroyImmediate(gameObject);
		} else {
			Debug.Log("dont destroy");
			DontDestroyOnLoad(gameObject);
			instance = this;
		}
		
	}
	
	// Use this for initialization
	void Start () {
		
		// Objects named GameManager, PlaneFX and PublicShip must exist when Start runs, or the
		// later field uses fail.
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		
		// The search includes children, and OnCollisionEnter plays on index 1, so at least two
		// AudioSources are needed here.
		audioSources = GetComponentsInChildren<AudioSource>();
		Debug.Log(audioSources.Length);
		boom = (AudioClip)Resources.Load("Audio/boom");
		
		kick1Trig = AudioSettings.dspTime;
		snare1Trig = AudioSettings.dspTime;
		hats1Trig = AudioSettings.dspTime;
		
		
		planeFX = GameObject.Find("PlaneFX").GetComponent<PlaneFX>();
		playerMove = GetComponentInChildren<PlayerMove>();
		
		other = GameObject.Find("PublicShip").GetComponent<PublicShip>();
	}
	
	// Update is called once per frame
	void Update () {
		
		//velocity max
		if(rigidbody.velocity.magnitude > 250f && Time.time > playerMove.timeBoostEffect) {
			float x = rigidbody.velocity.x * 0.9f;
			float y = rigidbody.velocity.y * 0.9f;
			float z = rigidbody.velocity.z * 0.9f;
			rigidbody.velocity = new Vector3(x, y, z);
		}
		
		//limites do mapa
		Vector3 playerPos = transform.position;
		float newY = playerPos.y;
		float newX = playerPos.x;
		float newZ = playerPos.z;
		
		// x is only clamped once it passes ±(fieldWidth - 100), and then it is set one unit
		// further in. With fieldWidth 1000, x = 905 becomes 899.
		if(playerPos.y > gameManager.fieldHeight - 100) {
			newY = gameManager.fieldHeight - 100;
		}
		if(playerPos.y < -10) {
			newY = -10;
		}
		if(playerPos.x > (gameManager.fieldWidth - 100)) {
			newX = (gameManager.fieldWidth - 101);
		}
		if(playerPos.x < -1 * (gameManager.fieldWidth - 100)) {
			newX = -1 * (gameManager.fieldWidth - 101);
		}
		if(playerPos.z > 798) {
			newZ = 798;
		}
		if(playerPos.z < -6998) {
			newZ = -6998;
		}
		transform.position = new Vector3(newX, newY, newZ);
		
		
		if(Time.time > timeLastVel) {
			timeLastVel = Time.time + waitLastVel;
			lastVel = rigidbody.velocity;
		}
		
		
		//triggers ---------------
		double dspTime = AudioSettings.dspTime;
		GameObject[] gosLightKick;
		GameObject[] gosLightSnare;
		GameObject[] gosLightHats;
		// Tagged lights are searched every frame. Kick and snare lose 0.3 intensity per frame and
		// hats lose 0.07, so the fade rate follows the frame rate.
		gosLightKick = GameObject.FindGameObjectsWithTag("LightKick");
		gosLightSnare = GameObject.FindGameObjectsWithTag("LightSnare");
		gosLightHats = GameObject.FindGameObjectsWithTag("LightHats");
		
		foreach (GameObject go in gosLightKick)
		{
			go.light.intensity -= 0.3f;
		}
		
		foreach (GameObject go in gosLightSnare)
		{
			go.light.intensity -= 0.3f;
		}
		
		foreach (GameObject go in gosLightHats)
		{
			go.light.intensity -= 0.07f;
		}
	}
	
	void OnCollisionEnter(Collision collision)
	{
		if(collision.gameObject.tag == "Block" || collision.gameObject.tag == "Ship" || collision.gameObject.tag == "Terrain")
		{

			// The volume also scales the damage and the blast. Speed 100 gives 0.5, which deals
			// (int)(0.5 * 50) = 25 ship damage, sets fxSize 15 and gives a 250 blast radius.
			float boomVol = lastVel.magnitude / 200;
			audioSources[1].PlayOneShot(boom, boomVol);
			
			//damage
			if(collision.gameObject.tag == "Ship")
			{
				GameObject particleGameObject = (GameObject)Instantiate(Resources.Load("Explode1"), transform.position, Quaternion.identity);
				other.ApplyDamage((int)(boomVol * 50), collision.gameObject, -1, particleGameObject);
				Debug.Log("boom_damage:" + (int)(boomVol * 30));
			}
			
			// The smallest blast comes just above 40, where boomVol is 0.2 and the radius is 100.
			if(lastVel.magnitude > 40f)
			{
				Vector3 newPos = new Vector3(transform.position.x, transform.position.y - 8f, transform.position.z);
				planeFX.transform.localScale = new Vector3(1f, 1f, 1f);
				planeFX.transform.position = newPos;
				planeFX.fxSize = boomVol * 30;
				planeFX.transform.renderer.enabled = true;
				
				Explode(boomVol);
			}
			
		}
	}
	
	/// <summary>
	/// Only Enemy-tagged colliders with a rigidbody are pushed and damaged, and each needs a
	/// SphereEnemy component. Above speed 200 the scaled radius passes 500, so enemies between 500
	/// and that radius are pushed but take 0 damage.
	/// </summary>
	void Explode(float explodeSize)
	{
		
		Vector3 explosionPos = transform.position;
		Collider[] colliders = Physics.OverlapSphere (explosionPos, radius * explodeSize);
		foreach (Collider hit in colliders) {
			// This skips colliders whose objects were destroyed during the loop.
			if (!hit)
				continue;
			if(hit.tag == "Enemy")
			{
				if (hit.rigidbody)
				{
					float distance = (hit.transform.position - transform.position).magnitude;
					// Falloff is measured against the unscaled 500 radius, and is never below 0. An
					// enemy 250 away takes (int)(130 * 0.5) = 65.
					float value = Mathf.Max(0f, 1.0f - (distance / radius));
					int damage = (int)(130f * value);
					hit.rigidbody.AddExplosionForce(power, explosionPos, radius * explodeSize, 3.0F);
					SphereEnemy thisEnemy = hit.transform.GetComponent<SphereEnemy>();
					thisEnemy.health -= damage;
				}
			}
		}
	}
}
