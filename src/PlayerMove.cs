/*
 * Turns keyboard and mouse input into forces on the parent rigidbody, camera zoom, weapon choice,
 * shots, rocket locks and a grapple pull, then fades the hit-marker textures. Weapon data sits in
 * parallel arrays indexed by weapon number, which gameRestart fills for slots 1 to 4. CheckWeapon
 * gates each shot on ammo and cooldown and spends one round, and the fire branch then acts by
 * weapon number. PlayerCubeMove reads timeBoostEffect to pause its speed cap during a boost, and
 * Start must run first to resolve audio, scene objects and the weapon table.
 */
using UnityEngine;

public class PlayerMove : MonoBehaviour {
	
	/// <summary>
	/// The first object to run Awake claims this, and any later copy destroys itself.
	/// </summary>
	public static PlayerMove instance;
	
	private float timeGrenadeThrowStart;

	/// <summary>
	/// Parallel arrays in which index i describes weapon i: 3 is laser, 4 is rocket, and 1 and 2
	/// are the hitscan guns.
	/// </summary>
	public int[] weaponAmmoCount = new int[5];
	public int[] weaponAmmoMax = new int[5];
	private int[] weaponAmmoStart = new int[5];
	private float[] weaponTimeFire = new float[5];
	private float[] weaponWaitFire = new float[5];
	private float[] weaponDistMaxHit = new float[5];
	private int[] weaponDamage = new int[5];
	private float[] weaponForceMult = new float[5];
	
	public string[] weaponName = new string[5];
	/// <summary>
	/// -1 means no weapon is chosen yet. gameRestart only picks 3 in that case, so a restart keeps
	/// the current weapon.
	/// </summary>
	public int weaponCurrent = -1;
	
	private bool grenadeSupply;
	/// <summary>
	/// The base force unit: ground push uses 15x (3000), dive 3x, climb and descent 2x, and lift
	/// and forward glide 1x.
	/// </summary>
	private float flyStrength = 200f;
	
	private float timePressH;
	
	public Material[] myMats;
	
	private AudioSource[] audioSources;
	private AudioClip chargeUp;
	private AudioClip chargeJump;
	private AudioClip soundPistolClick;
	private AudioClip soundFirePistol;
	private AudioClip soundFireSniper;
	private AudioClip soundFireGrapple;
	private AudioClip soundReleaseGrapple;
	private AudioClip soundLock;
	
	private GameObject playerCamera;
	
	public Texture2D[] myTextures;
	
	private GameObject aimReticle;
	private GameObject aimFeedback;
	private GameObject aimKill;
	
	public Vector3 grapplePos;
	private GameObject sphereGrapple;
	private float grappleTime;
	private float grappleTimeLength = 1f;
	private GameObject grappleLine;
	
	private float timeGrappleRender;
	
	private GameObject thisEnemy;
	
	private bool zoomCam;
	private MouseOrbit mouseOrbit;
	
	/// <summary>
	/// A lock is re-checked every timeLockWait seconds. -2 means no ship is locked.
	/// </summary>
	private float timeLockWait = 1f;
	private float timeLock;
	private int lockShipId = -2;
	
	/// <summary>
	/// One 0.5 s throttle shared by the click sounds of the boost cooldown and the empty weapon.
	/// </summary>
	private float timeClickWait;
	
	private GUIText myGuiTextMessage;
	
	/// <summary>
	/// A boost can fire every 2 s, and its speed-cap exemption lasts 1 s.
	/// </summary>
	private float timeBoostWait = 2f;
	private float timeBoost;
	private float timeBoostEffectWait = 1f;
	public float timeBoostEffect;
	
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
		
		// Only this object's sources are taken. Index 0 follows speed, index 1 plays one-shots and
		// index 2 is set to full volume, so at least three are required.
		audioSources = GetComponents<AudioSource>();
		chargeUp = (AudioClip)Resources.Load("Audio/charge_up");
		chargeJump = (AudioClip)Resources.Load("Audio/charge_jump");
		soundPistolClick = (AudioClip)Resources.Load("Audio/pistol_click");
		soundFirePistol = (AudioClip)Resources.Load("Audio/fire_pistol");
		soundFireSniper = (AudioClip)Resources.Load("Audio/fire_sniper");
		soundFireGrapple = (AudioClip)Resources.Load("Audio/grapple1");
		soundReleaseGrapple = (AudioClip)Resources.Load("Audio/grapple2");
		soundLock = (AudioClip)Resources.Load("Audio/note5");
		
		audioSources[2].volume = 1f;
		
		playerCamera = GameObject.Find("MainCamera");
		aimReticle = GameObject.Find("AimReticle");
		aimFeedback = GameObject.Find("AimFeedback");
		aimKill = GameObject.Find("AimKill");
		
		mouseOrbit  = GameObject.Find("MainCamera").GetComponent<MouseOrbit>();
		
		sphereGrapple = GameObject.Find("SphereGrapple");
		grappleLine = GameObject.Find("GrappleLine");
		
		myGuiTextMessage = GameObject.Find("GUITextMessage").GetComponent<GUIText>();
		
		gameRestart();
	}
	
	/// <summary>
	/// Rewrites the weapon table and resets each count to its start value. Counts are not clamped
	/// to the max, so the sniper starts at 200 against a max of 100.
	/// </summary>
	public void gameRestart()
	{
		//ammo
		weaponName[1] = "pistol";
		weaponAmmoMax[1] = 100;
		weaponAmmoStart[1] = 30;
		weaponWaitFire[1] = 0.1f;
		weaponDistMaxHit[1] = 300;
		weaponDamage[1] = 50;
		weaponForceMult[1] = 2f;
		
		weaponName[2] = "sniper rifle";
		weaponAmmoMax[2] = 100;
		weaponAmmoStart[2] = 200;
		weaponWaitFire[2] = 0.1f;
		weaponDistMaxHit[2] = 1200;
		weaponDamage[2] = 105;
		weaponForceMult[2] = 2f;
		
		weaponName[3] = "laser";
		weaponAmmoMax[3] = 100;
		weaponAmmoStart[3] = 100;
		weaponWaitFire[3] = 1f;
		// Laser and rocket fire spawned objects, and the fire branch reads range and damage only
		// for weapons 1 and 2, so their zeros here are never used as hit values.
		weaponDistMaxHit[3] = 0;
		weaponDamage[3] = 0;
		weaponForceMult[3] = 0f;
		
		weaponName[4] = "rocket";
		weaponAmmoMax[4] = 12;
		weaponAmmoStart[4] = 10;
		weaponWaitFire[4] = 1f;
		weaponDistMaxHit[4] = 0;
		weaponDamage[4] = 0;
		weaponForceMult[4] = 0f;
		
		if(weaponCurrent == -1)
			weaponCurrent = 3;
		
		for(int i = 1; i <= 4; i++)
		{
			weaponAmmoCount[i] = weaponAmmoStart[i];
		}
	}

	void Update () {
		
		if(grappleLine == null)
			grappleLine = GameObject.Find("GrappleLine");
		
		// Engine volume is parent speed / 90 / 2, forced to 0 below speed 20. Speed 90 gives 0.5.
		float relVel = rigidbody.transform.parent.rigidbody.velocity.magnitude / 90f;
		
		if(rigidbody.transform.parent.rigidbody.velocity.magnitude < 20f)
			relVel = 0f;

		audioSources[0].volume = relVel / 2f;
		
		//rotacao conforme a camera
		rigidbody.transform.parent.eulerAngles = new Vector3(rigidbody.transform.parent.rotation.eulerAngles.x, Camera.main.transform.rotation.eulerAngles.y, rigidbody.transform.parent.rotation.eulerAngles.z);

		if(Input.GetKey(KeyCode.D))
		{
			// When the cooldown has passed, a 1200 velocity change is applied along the camera's
			// forward axis. Otherwise the click plays at most every 0.5 s.
			if(Time.time > timeBoost)
			{
				timeBoost = Time.time + timeBoostWait;
				timeBoostEffect = Time.time + timeBoostEffectWait;
				timeClickWait = Time.time + 0.5f;
				
				float forceMult = 1200f;
				
				rigidbody.transform.parent.rigidbody.AddForce(Camera.main.transform.TransformDirection(Vector3.forward) * forceMult, ForceMode.VelocityChange);
				
				audioSources[1].PlayOneShot(chargeUp, 0.5f);
			}
			else if(Time.time > timeClickWait)
			{
				timeClickWait = Time.time + 0.5f;
				audioSources[1].PlayOneShot(soundPistolClick, 0.2f);
			}
		}

		//andar reto
		if(Input.GetKey(KeyCode.W))
		{
			
			// The forward push applies only when a 20-unit ray down from the parent hits a Block,
			// so it works only near block surfaces.
			RaycastHit hit = new RaycastHit();
			Vector3 direction = transform.parent.TransformDirection(Vector3.down);
			
			Physics.Raycast(transform.parent.position, direction, out hit, 20f);
			if (hit.transform != null && hit.transform.gameObject.tag.Equals("Block"))
			{
				rigidbody.transform.parent.rigidbody.AddForce(transform.parent.TransformDirection(Vector3.forward) * flyStrength * 15, ForceMode.Force);
			}
		}
		
		//mergulho
		if(Input.GetKey(KeyCode.Space))
		{
			// The vector is already in world space but goes into AddRelativeForce, so the parent's
			// rotation is applied to it a second time.
			rigidbody.transform.parent.rigidbody.AddRelativeForce(transform.parent.TransformDirection(Vector3.up) * -flyStrength * 3, ForceMode.Force);
		}
		
		//voar
		if(Input.GetKey(KeyCode.Space))
		{
			//andar pra frente quando está caindo
			float posYComp = rigidbody.transform.parent.rigidbody.velocity.y;
			if(rigidbody.transform.parent.rigidbody.velocity.y > 0f)
				posYComp = 0f;
			Vector3 objVel = new Vector3(rigidbody.transform.parent.rigidbody.velocity.x, posYComp, rigidbody.transform.parent.rigidbody.velocity.z);
			
			//descobrindo o angulo da camera em relacao ao objeto
			float posAngle = Quaternion.LookRotation(rigidbody.transform.parent.rigidbody.velocity).eulerAngles.y;
			float camAngle = Camera.main.transform.eulerAngles.y;
			// Smallest angle between the camera heading and the travel heading. Camera 350 and
			// travel 10 give 180 - |340 - 180| = 20.
			float difAngle = 180 - Mathf.Abs(Mathf.Abs(camAngle-posAngle)-180);
			
			// Camera pitch picks the glide mode. x above 320 (looking up) brakes and climbs, x
			// from 35 to 80 (looking down) brakes and descends, and anything else lifts.
			if(Camera.main.transform.eulerAngles.x > 320 && objVel.magnitude > 10)
			{
				rigidbody.transform.parent.rigidbody.AddForce(rigidbody.transform.parent.rigidbody.velocity.normalized * -flyStrength, ForceMode.Force);
				rigidbody.transform.parent.rigidbody.AddForce(transform.parent.TransformDirection(Vector3.up) * flyStrength * 2, ForceMode.Force);
			}
			else if(Camera.main.transform.eulerAngles.x > 35 && Camera.main.transform.eulerAngles.x < 80 && objVel.magnitude > 10)
			{
				
				rigidbody.transform.parent.rigidbody.AddForce(rigidbody.transform.parent.rigidbody.velocity.normalized * -flyStrength, ForceMode.Force);
				rigidbody.transform.parent.rigidbody.AddForce(transform.parent.TransformDirection(Vector3.up) * -flyStrength  * 2, ForceMode.Force);
			}
			else
			{
				if(objVel.magnitude > 10)
				{
					
					rigidbody.transform.parent.rigidbody.AddForce(transform.parent.TransformDirection(Vector3.up) * flyStrength, ForceMode.Force);
					
					// Below speed 90 the glide adds forward thrust and swaps in myMats[1], so
					// myMats needs at least two entries.
					if(rigidbody.transform.parent.rigidbody.velocity.magnitude < 90f)
					{
						rigidbody.transform.parent.rigidbody.AddForce(transform.parent.forward * flyStrength, ForceMode.Force);
						rigidbody.transform.parent.renderer.material = myMats[1];
					}
					
				}
			}
		}
		
		//zoom
		if(Input.GetKeyDown(KeyCode.V))
		{
			// Zoom narrows the view to 10 degrees and cuts orbit speed tenfold. viewDefault
			// restores 75, 250 and 120.
			zoomCam = !zoomCam;
			if(zoomCam)
			{
				Camera.main.fieldOfView = 10f;
				mouseOrbit.xSpeed = 25;
				mouseOrbit.ySpeed = 12;
			}
			else
				viewDefault();
		}
		
		
		//troca arma
		if(Input.GetKeyDown(KeyCode.Alpha1))
		{
			// Keys 1 and 2 select laser and rocket with reticle textures 0 and 2. No key here
			// selects weapons 1 or 2.
			weaponCurrent = 3;
			aimReticle.guiTexture.texture = myTextures[0];
		}
		if(Input.GetKeyDown(KeyCode.Alpha2))
		{
			weaponCurrent = 4;
			aimReticle.guiTexture.texture = myTextures[2];
		}
		
		//tiro
		if(Input.GetMouseButton(0) && Screen.lockCursor && CheckWeapon(weaponCurrent))
		{
			
			if(weaponCurrent == 3)
			{
				// Spawns 8 units ahead of the camera and faces its forward axis. Of the two
				// lasers, only the first sets team 0, and only the second gets a random 0.1 to
				// 0.25 wait.
				Vector3 shootPos = Camera.main.transform.position + Camera.main.transform.TransformDirection(Vector3.forward) * 8f;
				Vector3 shootPointCurrent = shootPos - Camera.main.transform.position;
				Quaternion shootRotationCurrent = Quaternion.LookRotation(shootPointCurrent);
				
				GameObject newObj = (GameObject)Instantiate(Resources.Load("SphereLaser"), shootPos, shootRotationCurrent);
				newObj.GetComponent<SphereLaser>().team = 0;
				newObj.GetComponent<SphereLaser>().ignoreId = -1;
				
				newObj = (GameObject)Instantiate(Resources.Load("SphereLaser"), shootPos, shootRotationCurrent);
				newObj.GetComponent<SphereLaser>().wait = Random.Range(0.1f, 0.25f);
				newObj.GetComponent<SphereLaser>().ignoreId = -1;
			}
			else if(weaponCurrent == 4)
			{
				// A rocket is spawned only with a ship locked, and the chaser is given that ship's
				// id.
				if(lockShipId != -2)
				{
					Vector3 shootPos = Camera.main.transform.position + Camera.main.transform.TransformDirection(Vector3.forward) * 8f;
					Vector3 shootPointCurrent = shootPos - Camera.main.transform.position;
					Quaternion shootRotationCurrent = Quaternion.LookRotation(shootPointCurrent);
					
					GameObject newObj = (GameObject)Instantiate(Resources.Load("SphereChaser"), shootPos, shootRotationCurrent);
					newObj.GetComponent<ScriptChaser>().ignoreId = -1;
					newObj.GetComponent<ScriptChaser>().targetId = lockShipId;
				}
			}
			else if(weaponCurrent == 1 || weaponCurrent == 2)
			{
				
				RaycastHit hit = new RaycastHit();
				Vector3 p = new Vector3(playerCamera.transform.position.x, playerCamera.transform.position.y, playerCamera.transform.position.z);
				// The ray leaves the screen centre and reaches 1500. Only objects named with
				// SphereEnemy count, and a hit past the weapon range (pistol 300, sniper 1200)
				// just flashes white.
				Ray screenCenterRay = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
				
				Physics.Raycast(screenCenterRay, out hit, 1500);
				if(hit.transform != null)
				{
					Debug.DrawLine(p, hit.point, Color.blue, 4f);
					
					if(hit.transform.gameObject.name.Contains("SphereEnemy"))
					{
						Debug.Log(hit.transform.gameObject.name);
						
						if(hit.distance > weaponDistMaxHit[weaponCurrent])
						{
							Color newFeedbackColor = new Color(1f, 1f, 1f, 1f);
							aimFeedback.transform.guiTexture.color = newFeedbackColor;
						}
						else
						{

							SphereEnemy thisEnemy = hit.transform.GetComponent<SphereEnemy>();
							thisEnemy.health -= weaponDamage[weaponCurrent];
							
							Color newFeedbackColor = new Color(1f, 0.17f, 0.1f, 1f);

							// A red mark goes on the kill marker when health reaches 0 or below,
							// and on the hit marker otherwise.
							if(thisEnemy.health <= 0)
								aimKill.transform.guiTexture.color = newFeedbackColor;
							else
								aimFeedback.transform.guiTexture.color = newFeedbackColor;
						}
						
						
					}
				}
			}
		}
		
		//lock
		if(weaponCurrent == 4 && Time.time > timeLock)
		{
			timeLock = Time.time + timeLockWait;
			
			// Each check first clears the lock, so it holds only while the screen centre stays on
			// a ship within 2000 units.
			lockShipId = -2;
			
			RaycastHit hit = new RaycastHit();
			Vector3 p = new Vector3(playerCamera.transform.position.x, playerCamera.transform.position.y, playerCamera.transform.position.z);
			Ray screenCenterRay = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
			
			Physics.Raycast(screenCenterRay, out hit, 2000);
			if(hit.transform != null)
			{
				Debug.DrawLine(p, hit.point, Color.blue, 4f);
				
				if(hit.transform.tag == "Ship")
				{
					audioSources[1].PlayOneShot(soundLock, 0.3f);
					
					
					// Any Ship-tagged object hit here must carry a ScriptShip component.
					lockShipId = hit.transform.GetComponent<ScriptShip>().shipId;
				}
			}
		}
		
		//grapple
		
		if((Input.GetMouseButtonDown(1) || Input.GetKeyDown(KeyCode.E)) && Screen.lockCursor)
		{
			
			if(myGuiTextMessage.text != string.Empty)
				myGuiTextMessage.text = string.Empty;
			
			RaycastHit hit = new RaycastHit();
			Vector3 p = new Vector3(playerCamera.transform.position.x, playerCamera.transform.position.y, playerCamera.transform.position.z);
			Ray screenCenterRay = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
			
			Physics.Raycast(screenCenterRay, out hit, 2000f);
			if(hit.transform != null)
			{
				
				Debug.DrawLine(p, hit.point, Color.blue, 4f);
				
					if(hit.transform.gameObject.tag.Equals("Block"))
					{
						
						// Blocks beyond 1000 only flash white. A closer block sets the anchor,
						// shows its sphere, and draws the line for 0.5 s.
						if(hit.distance > 1000)
						{
							Color newFeedbackColor = new Color(1f, 1f, 1f, 1f);
							aimFeedback.transform.guiTexture.color = newFeedbackColor;
						}
						else
						{
							grapplePos = new Vector3(hit.point.x, hit.point.y, hit.point.z);
							sphereGrapple.transform.position = grapplePos;
							sphereGrapple.transform.renderer.enabled = true;
							
							audioSources[1].PlayOneShot(soundFireGrapple, 0.1f);
							
							grappleTime = Time.time + grappleTimeLength;
							
							if(grappleLine != null)
							{
								grappleLine.GetComponentInChildren<LineRenderer>().SetPosition(0, transform.position);
								grappleLine.GetComponentInChildren<LineRenderer>().SetPosition(1, grapplePos);
								grappleLine.GetComponentInChildren<LineRenderer>().enabled = true;
							}
							
							timeGrappleRender = Time.time + 0.5f;
						}
					}
			}
		}
		if(Time.time > timeGrappleRender && grappleLine != null)
			grappleLine.GetComponentInChildren<LineRenderer>().enabled = false;
		
		if(Input.GetMouseButtonUp(1) || Input.GetKeyUp(KeyCode.E) && Screen.lockCursor)
		{
			sphereGrapple.transform.renderer.enabled = false;
			// Vector3.zero is the no-grapple marker, so an anchor exactly at the origin would not
			// pull.
			grapplePos = Vector3.zero;
			
			audioSources[1].PlayOneShot(soundReleaseGrapple, 0.1f);
		}
		
		if(grapplePos != Vector3.zero)
		{
			Vector3 grappleVec = grapplePos - transform.position;
			float dist = Vector3.Distance(grapplePos, transform.position);
			// The force grappleVec * 1400 / dist always has magnitude 1400. At dist 100, mult is
			// 14 and the force is 1400. Below 20 units it stops.
			float mult = 200f / dist  * 7;
			if(dist > 20f)
				rigidbody.transform.parent.rigidbody.AddForce(grappleVec * mult);
		}
		
		//alpha
		float newAlpha = aimFeedback.transform.guiTexture.color.a - 0.1f;
		if(newAlpha < 0f)
			newAlpha = 0f;
		Color newColor = new Color(aimFeedback.transform.guiTexture.color.r, aimFeedback.transform.guiTexture.color.g, aimFeedback.transform.guiTexture.color.b, newAlpha);
		aimFeedback.transform.guiTexture.color = newColor;
		
		newAlpha = aimKill.transform.guiTexture.color.a - 0.1f;
		if(newAlpha < 0f)
			newAlpha = 0f;
		newColor = new Color(aimKill.transform.guiTexture.color.r, aimKill.transform.guiTexture.color.g, aimKill.transform.guiTexture.color.b, newAlpha);
		aimKill.transform.guiTexture.color = newColor;
		
	}
	
	void viewDefault()
	{
		Camera.main.fieldOfView = 75f;
		mouseOrbit.xSpeed = 250;
		mouseOrbit.ySpeed = 120;
	}
	
	/// <summary>
	/// An empty weapon plays the click, throttled to once per 0.5 s, and returns false. Once the
	/// cooldown has passed, it sets the next fire time, plays the pistol or sniper sound, spends
	/// one round and returns true. The pistol's 0.1 s wait allows at most 10 shots per second.
	/// </summary>
	bool CheckWeapon(int thisWeapon)
	{
		bool returnValue = false;
		
		if(weaponAmmoCount[thisWeapon] == 0)
		{
			if(Time.time > timeClickWait)
			{
				timeClickWait = Time.time + 0.5f;
				audioSources[1].PlayOneShot(soundPistolClick, 0.2f);
			}
		}
		else if (Time.time > weaponTimeFire[thisWeapon])
		{
			weaponTimeFire[thisWeapon] = Time.time + weaponWaitFire[thisWeapon];
			
			if(thisWeapon == 1)
				audioSources[1].PlayOneShot(soundFirePistol, 0.2f);
			else if(thisWeapon == 2)
				audioSources[1].PlayOneShot(soundFireSniper, 0.2f);
			
			UseAmmo(thisWeapon);
			
			returnValue = true;
		}
		
		return returnValue;
	}
	
	void UseAmmo(int thisWeapon)
	{
		// There is no lower bound here. CheckWeapon only calls this while the count is not 0.
		weaponAmmoCount[thisWeapon]--;
	}
}
