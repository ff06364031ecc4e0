using UnityEngine;

public class ScriptShip : MonoBehaviour
{
	
	public int team;
	public int shipId;
	public int health;
	GameObject sphereShield;
	public float shield = 100.0f;
	float shieldRegenRate = 0.5f;
	float movementSpeed = 100.0f;
	public float shieldGlow;
	
	GameManager gameManager;
	
	//movement:
	float timeLaser;
	float timeLaserWait = 2.0f;
	int shipSize;
	float shipHeight;
	float timeOffset;
	float timeOffsetWait = 2.0f;	
	float xOffset;
	float yOffset;
	GameObject targetShip;
	
	float varySpeed;	
	
	GameObject playerCube;		
	
	// Use this for initialization
	void Start ()
	{
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		playerCube = GameObject.Find("PlayerCube");
		
		// Ids come from a shared counter in GameManager, bumped at the end of Start, so ships take
		// ids in the order their Start runs.
		shipId = gameManager.shipId;
		health = 100;
		// Even ids join team 0 and odd ids team 1; team 1 starts at the far end of the field, z
		// -6980.
		if(gameManager.shipId % 2 == 0){
			team = 0;		
			audio.clip = (AudioClip) Resources.Load("Audio/alien_drive");
			audio.Play();
		}else{
			team = 1;	
			transform.position = new Vector3(transform.position.x, transform.position.y, -6980);
		}
		
		// This random size only survives for ids 18 and up; the checks below overwrite it for
		// lower ids.
		shipSize = Random.Range(1, 7);	
		
		//setup 3 tier class system, challenged increases, rewards increase:
		if(gameManager.shipId < 18){
		  shipSize = 2;		
		  maxAngularSpeedDegrees = 2.0f;	
		}
		if(gameManager.shipId < 10){
		  shipSize = 4;
		  health = 400;
		  maxAngularSpeedDegrees = 1.5f;
		}
		if(gameManager.shipId < 4){
		  shipSize = 6;		
		  health = 600;
		  maxAngularSpeedDegrees = 1.0f;		
		}
			
		// Only sizes 2, 4 and 6 have a model, so a random odd size from ids 18 and up shows none.
		if(team == 0){
			if(shipSize == 2){
				transform.Find("omega_fighter_2").gameObject.SetActive(true);
			}
			if(shipSize == 4){
				transform.Find("omega_fighter_3").gameObject.SetActive(true);
			}	
			if(shipSize == 6){
				transform.Find("omega_fighter").gameObject.SetActive(true);
			}						
		}	
	
		if(team == 1){
			if(shipSize == 2){
				transform.Find("SciFi_Fighter_AK5_3").gameObject.SetActive(true);
			}
			if(shipSize == 4){
				transform.Find("SciFi_Fighter_AK5_2").gameObject.SetActive(true);
			}	
			if(shipSize == 6){
				transform.Find("SciFi_Fighter_AK5").gameObject.SetActive(true);
			}			
		}	
		
		//setup ship:
		shipHeight = shipSize * 10 + 30;
		transform.localScale = new Vector3(10 * shipSize, 10 * shipSize, 20 * shipSize);
		// Bigger ships are slower: size 2 gives 240, size 6 about 173.
		movementSpeed = (200f / shipSize) + 140;
		
		// pitch affects the engine sound a bit:
		audio.pitch = ((movementSpeed + 90) / 160);

		//setup trail
		GetComponent<TrailRenderer>().startWidth = shipSize * 10;	
				
		// The first shot waits 4 to 6 seconds after the game starts, since timeLaser begins at
		// zero.
		timeLaser += Random.Range(4.0f, 6.0f);	
		
		//setup shield:
		sphereShield = transform.Find("SphereShield").gameObject;
     	sphereShield.transform.renderer.material.color = new Color(sphereShield.transform.renderer.material.color.r, sphereShield.transform.renderer.material.color.g, sphereShield.transform.renderer.material.color.b, (shieldGlow/100.0f));
		
		// Must come last so every reading of gameManager.shipId above sees this ship's own id.
		gameManager.shipId++;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		float locY = transform.position.y;
		float locX = transform.position.x;
		float locZ = transform.position.z;		
		
		//Y	
		if(locY > gameManager.fieldHeight - 100){
			locY = gameManager.fieldHeight - 100;
		}
	
		if(locY < 30.0f){
			locY = 32.0f;
		}
				
		//X
		if(locX > gameManager.fieldWidth - 100){
			locX = gameManager.fieldWidth - 102;
		}

		if(locX < -1.0f * (gameManager.fieldWidth - 100)){
			locX = -1.0f * (gameManager.fieldWidth - 102);
		}		
	
		//Z
		if(locZ > 800){
			locZ = -6980;
			GetComponent<TrailRenderer>().time = 0;
		}

		if(locZ < -7000){
			locZ = 780;
			GetComponent<TrailRenderer>().time = 0;	
		}
			
		//save	
		transform.position = new Vector3(locX, locY, locZ);

		// The trail returns only once the ship is strictly inside the wrap points.
		if(transform.position.z < 780){
			if(transform.position.z > -6980){
				GetComponent<TrailRenderer>().time = 1;				
			}
		}

		// keep the randomness random, also during close contact with walls:
		if(Time.time > timeOffset){
			timeOffset = Time.time + Random.Range(1.0f, 3.0f);
			xOffset = Random.Range(-100f, 100f);
			yOffset = Random.Range(-125f, 75f);
		}

		// Near a wall the random offsets are forced to point back toward the middle of the field,
		// overriding the timed pick above.
		if(locX > gameManager.fieldWidth - 200){
			xOffset = Random.Range(-200f, 0f);
		}
		if(locX < -1.0f * (gameManager.fieldWidth - 200)){
			xOffset = Random.Range(0f, 200f);
		}
		
		if(locY > gameManager.fieldHeight - 200){
			yOffset = Random.Range(-200f, 0f);
		}
	
		if(locY < 130.0f){
			yOffset = Random.Range(0f, 200f);
		}
		
		//movement code:
		
		float offsetIncZ = 300;
		float offsetDecZ = -300;
		Vector3 dirZ = Vector3.back;
		float offsetFrontZ = 30.0f;
		float dirX = -1; 
		float dirXX = 1;
		
		// Team 1 flies the other way along Z, so its forward and back offsets are mirrored.
		if(team==1){
			offsetIncZ = -300;
			offsetDecZ = 300;	
			dirZ = Vector3.forward;
			offsetFrontZ = -30;
			dirX = -1; dirXX = 1;
		}
		
		//cast rays to check for obstacles in our way:
		RaycastHit hitFront;
		hitFront=new RaycastHit();
		RaycastHit hitBack;
		hitBack=new RaycastHit();				
		RaycastHit hitLeft;
		hitLeft=new RaycastHit();
		RaycastHit hitRight;
		hitRight=new RaycastHit();				
		
		Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hitFront, 200.0f);		
		Physics.Raycast(transform.position, dirZ, out hitBack, 200.0f);
		// The side rays take the Y and Z of dirZ, so they slant back along the flight line as well
		// as sideways.
		Physics.Raycast(transform.position, new Vector3(dirX, dirZ.y, dirZ.z), out hitLeft, 100.0f);	
		Physics.Raycast(transform.position, new Vector3(dirXX, dirZ.y, dirZ.z), out hitRight, 100.0f);																		
		
		//if we had a hit then reset xOffset and chose a sidway path to move across obstacle
		//x axis is always left so we don't need to check rotation
		Quaternion targetRotation;
		if(hitFront.transform != null || hitBack.transform != null || hitLeft.transform != null || hitRight.transform != null){
			// Any obstacle hit makes a fresh random offset be picked next frame.
			timeOffset = Time.time;		
			//debug test code:
			if(hitFront.transform != null){
				Debug.DrawLine(transform.position, hitFront.point, Color.green, 1.0f);		
			}
			if(hitBack.transform != null){
				Debug.DrawLine(transform.position, hitBack.point, Color.blue, 1.0f);		
			}		
			if(hitLeft.transform != null){
				Debug.DrawLine(transform.position, hitLeft.point, Color.yellow, 1.0f);		
			}
			if(hitRight.transform != null){
				Debug.DrawLine(transform.position, hitRight.point, Color.gray, 1.0f);		
			}					
			
		//choose a direction that won't collide with any obstacles in path:
		if(hitFront.transform != null && hitLeft.transform != null && hitRight.transform != null){
		   targetRotation = Quaternion.LookRotation(new Vector3(locX, locY+300, locZ + offsetDecZ) - transform.position);			
		}
		//if front collision is found adjust up and sidways:	
		else if(team == 0){
			if(hitRight.transform != null){
				targetRotation = Quaternion.LookRotation(new Vector3(locX + offsetIncZ*-1, locY + yOffset, locZ + offsetDecZ) - transform.position, new Vector3(-offsetIncZ/100, 1, 0));
			}else{
				targetRotation = Quaternion.LookRotation(new Vector3(locX + offsetIncZ, locY + yOffset, locZ + offsetDecZ) - transform.position, new Vector3(offsetIncZ/100, 1, 0));
			}
		}else{
			if(hitRight.transform != null){
				targetRotation = Quaternion.LookRotation(new Vector3(locX + offsetIncZ, locY + yOffset, locZ + offsetDecZ) - transform.position, new Vector3(offsetIncZ/100, 1, 0));
		}else{
			    targetRotation = Quaternion.LookRotation(new Vector3(locX + offsetIncZ*-1, locY + yOffset, locZ + offsetDecZ) - transform.position, new Vector3(-offsetIncZ/100, 1, 0));			
			}			

		}
		//we want to recouple so it appears as if readjusting path and dodging:
		        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, maxAngularSpeedDegrees * Time.deltaTime);			
			
		}
		//no path obstacles just continue randomness:
		else{
		     targetRotation = Quaternion.LookRotation(new Vector3(locX + xOffset, locY + yOffset, locZ + offsetDecZ) - transform.position, new Vector3(xOffset/100, 1, 0));
		     transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, maxAngularSpeedDegrees * Time.deltaTime);			
		}
		//engage!	
		transform.position += (transform.forward  * Time.deltaTime * (movementSpeed + varySpeed));	
				
		//Initial sort of targets:
		if(Time.time > timeLaser){
			// Targets are rescanned only when a shot is due; speed is varied by up to 50 each
			// time.
			varySpeed = Random.Range(-50.0f, 50.0f);
			//detect nearest & native ships:
			GameObject[] ships =  GameObject.FindGameObjectsWithTag("Ship");		
			targetShip = null;
			float dScan = 2000;
			foreach (GameObject ship in ships) {
			  	if(ship.GetComponent<ScriptShip>() == null){
				  continue;
			  	}
				float dPlayer = Vector3.Distance(transform.position, ship.transform.position) ;
			
				//cast ray so that we don't target obstacles etc.. or backwards ship
				RaycastHit hitTarget;
				hitTarget=new RaycastHit();				
				Physics.Raycast((transform.position), ((ship.transform.position - transform.position)), out hitTarget, dPlayer + 2.0f);						
				//check if middle is a wall, if wall don't target..
				if(hitTarget.transform != null && hitTarget.transform.tag == "Terrain"){
					continue;
				}
								
				if(dPlayer > 10.0f && dPlayer < dScan && ship.GetComponent<ScriptShip>().team != team){
						dScan = dPlayer;
						targetShip = ship;
				}				
			}
		}
			
		//rocket gun:	
		if(Time.time > timeLaser){
			if(targetShip != null){
				//at this point we typically will have a global sphere laser, but we need to devectorize to stagger out a bit or they will collide..
				//for destroyer team class
				float missileAlt = -150.0f; 
				// missileAlt is worked out but never used in the shot below.
				if(targetShip.transform.GetComponent<Rigidbody>().velocity.z > 0){
					missileAlt = 150.0f;
				}
				Vector3 myTargetPos = new Vector3(targetShip.transform.position.x, targetShip.transform.position.y, targetShip.transform.position.z);
				// The shot spawns 30 units ahead of the ship along its direction of travel so it
				// clears its own hull.
				Vector3 myPos = new Vector3(transform.position.x, transform.position.y, transform.position.z + offsetFrontZ);
				Vector3 myRelativePos = myTargetPos - myPos;						
				Quaternion myRotation = Quaternion.LookRotation(myRelativePos);	
				//fire!			
				GameObject sphereLaser = (GameObject) Instantiate(Resources.Load("SphereLaser"), myPos, myRotation);			
				sphereLaser.GetComponent<SphereLaser>().team = team;
				// The shooter's id is passed so the laser can leave its own ship alone.
				sphereLaser.GetComponent<SphereLaser>().ignoreId = shipId;
				sphereLaser.GetComponent<SphereLaser>().shipSize = shipSize;
			}			
		}

		//countdown to our next lazer:					
		if(Time.time > timeLaser){
			timeLaser = Time.time + timeLaserWait;	
		}
		
		//kill ship:		
		if (health < 0) {
			//make it look like it's falling:
			GetComponent<Rigidbody>().useGravity = true;		
			gameManager.shipsKilled++;			
			Destroy(gameObject);
		}

		//shield glow effect
	  	if(shieldGlow > 0){
			// Glow drops by one each frame, so a glow of 100 fades out over 100 frames.
			shieldGlow --;
			Color  newColor = new Color(sphereShield.transform.renderer.material.color.r, sphereShield.transform.renderer.material.color.g, sphereShield.transform.renderer.material.color.b, (shieldGlow/100.0f));
	      	sphereShield.transform.renderer.material.color = newColor;	    	
		}    
		
		//shield regen:
	    if(shield < 100){
			// Regen is 0.5 per second, so restoring 100 shield takes 200 seconds.
			shield += shieldRegenRate * Time.deltaTime;				
		}

		//shield rotation:
		newShieldRot++;
		// The shield spins one degree per frame and wraps to zero at 360.
		if(newShieldRot == 360){
			newShieldRot = 0;
		}
		sphereShield.transform.eulerAngles = new Vector3(0, newShieldRot, 0);
	}
	
	/*	**Shield Rotation***	*/
	public Texture mainTex;
	public Material myMat;
	float newShieldRot;
	float maxAngularSpeedDegrees = 2.0f;
		
}
