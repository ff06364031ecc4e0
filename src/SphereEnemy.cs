/*
 * Drives one enemy. Start picks its type and stats from the shared GameManager spawn counter. Each
 * frame, Update keeps it inside a fixed box; at random intervals it steers toward an unspent block
 * or a random point and darkens nearby blocks. It also turns toward the player and swaps its
 * material by heading. When the public health field reaches zero, a one-time death sequence runs,
 * and later frames animate the wreck until the delayed Destroy.
 */
using UnityEngine;
using System.Collections;

public class SphereEnemy : MonoBehaviour {

	private float timeCourse = 0f;
	private float waitCourse;
	private float timeDamage = 0f;
	private float waitDamage;
	private AudioClip soundDamage;
	private AudioClip soundDie;
	private Light[] lightSources;
	private GameObject playerCube;
	private GameObject targetBlock;

	public int health;
	public EnemyType enemyType;
	public EnemyState enemyState = EnemyState.Walking;
	private float moveVelMin;
	private float moveVelMax;
	private float waitDamageMin;
	private float waitDamageMax;
	private float damageAmt;
	private float damageDist;
	public Material[] myMats;
	private int matsOffset = 0;
	private Renderer enemyRenderer;
	private GameObject enemyPlane;
	private GameObject enemyDead;
	private float deathFade;
	private int deathScore;
	private float pitchExplosion;
	private GameManager gameManager;
	// Use this for initialization
	void Start () {
		soundDamage = (AudioClip) Resources.Load("Audio/bigexplosion");
		lightSources = transform.GetComponentsInChildren<Light>();
		playerCube = GameObject.Find("PlayerCube");
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		enemyRenderer = transform.Find("Plane").GetComponent<Renderer>();
		enemyPlane = transform.Find("Plane").gameObject;
		enemyDead = transform.Find("SphereDead").gameObject;
		// Heavy is tested first, so an id divisible by both 5 and 9 becomes Heavy: ids 0, 10 and
		// 45 give Heavy, 9 and 18 give Fast, and 7 gives Soldier. matsOffset selects this type's
		// three consecutive myMats entries, so Fast needs at least nine.
		if((gameManager.enemyId % 5) == 0){
			enemyType = EnemyType.Heavy;
			health = 300;
			moveVelMin = 3f;
			moveVelMax = 10f;
			waitDamageMin = 5f;
			waitDamageMax = 10f;
			damageAmt = 0.2f;
			damageDist = 50f;
			matsOffset = 3;
			soundDie = (AudioClip) Resources.Load("Audio/heavy_die");
			deathScore= 25;
			pitchExplosion = 0.5f;
			rigidbody.mass = 3f;
			transform.localScale = new Vector3(15f,15f,15f);
			deathFade = 4f;
		}else if((gameManager.enemyId % 9) == 0){
			enemyType = EnemyType.Fast;
			health = 50;
			moveVelMin = 100f;
			moveVelMax = 200f;
			waitDamageMin = 10f;
			waitDamageMax = 20f;
			damageAmt = 0.025f;
			damageDist = 50f;
			matsOffset = 6;
			soundDie = (AudioClip) Resources.Load("Audio/soldier_die");
			deathScore= 50;
			pitchExplosion = 1.5f;
			rigidbody.mass = 1f;
			transform.localScale = new Vector3(3f,3f,3f);
			deathFade = 2.5f;
		}else{
			enemyType = EnemyType.Soldier;
			health = 100;
			moveVelMin = 100f;
			moveVelMax = 200f;
			waitDamageMin = 1f;
			waitDamageMax = 5f;
			damageAmt = 0.1f;
			damageDist = 50f;
			matsOffset = 0;
			soundDie = (AudioClip) Resources.Load("Audio/soldier_die");
			deathScore= 10;
			pitchExplosion = 1f;
			rigidbody.mass = 1f;
			transform.localScale = new Vector3(5f,5f,5f);
			deathFade = 2.5f;
		}
		gameManager.enemyId++;
		// Damage is scheduled from spawn time, while timeCourse starts at zero, so a course is
		// chosen on the first Walking frame.
		timeDamage = Time.time;
	}
	
	IEnumerator WaitLight() {
		yield return new WaitForSeconds(0.1f);
		lightSources[0].light.enabled = false;
	}

	// Update is called once per frame
	void Update () {
		float posy = transform.position.y;
		float posx = transform.position.x;
		float posz = transform.position.z;

		// Clamps the position to x −600..600, y −55..600 and z −7000..600; for example, (700, −80,
		// 0) becomes (600, −55, 0).
		if(posy > 600){ posy = 600; }
		if(posy < -55){ posy = -55; }
		if(posx > 600){ posx = 600; }
		if(posx < -600){ posx = -600; }
		if(posz > 600){ posz = 600; }
		if(posz < -7000){ posz = -7000; }
		transform.position = new Vector3(posx,posy,posz);

		if(Time.time > timeCourse && enemyState == EnemyState.Walking){
			waitCourse = Random.Range(4f,12f);
			timeCourse += waitCourse;
			// A block whose red channel is below 0.1 counts as spent, so the target is dropped and
			// a new one is sought.
			if(targetBlock == null || targetBlock.renderer.material.color.r<.1){
				targetBlock = null;
				GameObject[] blocks;
				blocks = GameObject.FindGameObjectsWithTag("Block");
				// Takes the first unspent block within 500 units in the order
				// FindGameObjectsWithTag returns them, not the nearest; if none qualifies,
				// targetBlock stays null.
				foreach(GameObject block in blocks){
					float blockDist = Vector3.Distance(transform.position, block.transform.position);
					if(blockDist < 500){
						if(block.renderer.material.color.r<.1){
							continue;
						}
						targetBlock = block;
						break;
					}
				}
			}
			// With no target, the enemy heads toward a random world point with x and z in ±500 and
			// y in 0..500. Normalizing the difference keeps only the direction, which is then
			// scaled by a random speed between moveVelMin and moveVelMax.
			float ran = Random.Range(-500f,500f);
			float ran2 = Random.Range(-500f,500f);
			float ran3 = Random.Range(0f,500f);
			Vector3 movemore = new Vector3(ran,ran3,ran2);
			if(targetBlock != null){
				movemore = targetBlock.transform.position;
			}
			movemore = (movemore - transform.position).normalized;
			float rann = Random.Range(moveVelMin,moveVelMax);
			Vector3 movement = new Vector3(movemore.x*rann,movemore.y*rann,movemore.z*rann);
			transform.rigidbody.velocity = movement;
		}

		// Every block within damageDist loses damageAmt from each colour channel. For a Heavy
		// (0.2), a block starting at red 1 falls below the 0.1 spent threshold after five hits.
		if(Time.time > timeDamage && enemyState == EnemyState.Walking){
			waitDamage = Random.Range(waitDamageMin,waitDamageMax);
			timeDamage += waitDamage;
			GameObject[] blocks;
			blocks = GameObject.FindGameObjectsWithTag("Block");
			bool playedOnce = false;
			foreach(GameObject block in blocks){
				float blockDist = Vector3.Distance(transform.position, block.transform.position);
				if(blockDist < damageDist){
					block.renderer.material.color = new Color(block.renderer.material.color.r - damageAmt, block.renderer.material.color.g - damageAmt, block.renderer.material.color.b - damageAmt);
					if(!playedOnce){
						if(PlayerDistance(transform.position) < 300f){
							audio.pitch = pitchExplosion;
							audio.PlayOneShot(soundDamage,0.5f);
						}
						playedOnce = true;
						lightSources[0].light.enabled = true;
						StartCoroutine(WaitLight());
					}
				}
			}
		}
		
		// Turn towards the player
		Vector3 direction = playerCube.transform.position - transform.position;
		// Each frame the rotation moves 10 × deltaTime of the remaining turn, about a sixth at 60
		// fps. The magnitude check avoids LookRotation on a near-zero vector.
		float speed = 10f;
		if (direction.magnitude > .1f){
			transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation(direction), speed * Time.deltaTime);
		}
		
		// Set reaction to player based on velocity
		if(enemyState != EnemyState.Dead){
			Vector3 playerDirection = playerCube.transform.forward;
			// rightNormal points to the player's right, so rightDot gives a sign to the unsigned
			// angle between the enemy's velocity and the player's facing, producing finalAngle in
			// −180..180.
			Vector3 rightNormal = Vector3.Cross(Vector3.up, playerDirection);
			Vector3 enemyDirection = rigidbody.velocity.normalized;
			float angle = Vector3.Angle(enemyDirection, playerDirection);
			float rightDot = Vector3.Dot(enemyDirection, rightNormal);
			float sign = rightDot>0 ? 1 : -1;
			float finalAngle = sign*angle;
			// From right, player on left
			if(finalAngle > 45 && finalAngle <= 135){
				// Both side views share one material and mirror it by flipping the horizontal
				// texture scale: -1 here and 1 below.
				enemyRenderer.material = myMats[matsOffset];
				enemyRenderer.material.mainTextureScale = new Vector2(-1,1);
			// From front of player, player across form enemy
			}else if((finalAngle > -45 && finalAngle <= 45)){
				enemyRenderer.material = myMats[matsOffset+1];
			// From left, player on right
			}else if(finalAngle > -135 && finalAngle <= -45){
				enemyRenderer.material = myMats[matsOffset];
				enemyRenderer.material.mainTextureScale = new Vector2(1,1);
			// From behing the player, enemy chasing player
			}else if((finalAngle > 135 && finalAngle <= 180) || (finalAngle >= -180 && finalAngle <= -135)){
				enemyRenderer.material = myMats[matsOffset+2];
			}
		}
		
		// Die
		if(health <= 0 && enemyState != EnemyState.Dead){
			// Setting Dead first makes this block run only once; it also stops the course and
			// damage timers.
			enemyState = EnemyState.Dead;
			rigidbody.useGravity = true;
			if(PlayerDistance(transform.position) < 300f){
				audio.pitch = 1f;
				audio.PlayOneShot(soundDie,0.8f);
			}
			enemyRenderer.renderer.enabled = false;
			// The object stays for deathFade seconds (4 for Heavy, 2.5 otherwise) so the wreck
			// animation below can play.
			Destroy(gameObject,deathFade);
			gameManager.enemies--;
			if(!gameManager.gameOver){
				gameManager.score += deathScore;
			}

			GameObject goexplosion = (GameObject) Instantiate(Resources.Load("Explode1"), transform.position, Quaternion.identity);
		}
		
		// When destroyed show the damage
		if(health <= 0){
			// Runs every frame after death and is frame-based: at 60 fps over 2.5 seconds the
			// wreck's x scale grows by 0.05 × 150 = 7.5, and it turns 150 degrees on each axis.
			Vector3 startingScale = new Vector3(enemyDead.transform.localScale.x+0.05f,enemyDead.transform.localScale.y,enemyDead.transform.localScale.z);
			enemyDead.transform.localScale = startingScale;
			Vector3 rotateAmt = new Vector3(enemyDead.transform.eulerAngles.x+1f,enemyDead.transform.eulerAngles.y+1f,enemyDead.transform.eulerAngles.z+1f);
			enemyDead.transform.eulerAngles = rotateAmt;
		}

	}

	float PlayerDistance(Vector3 position){
		float dist = Vector3.Distance(position, playerCube.transform.position);
		return dist;
	}
}

public enum EnemyType{
	Soldier = 1,
	Heavy = 2,
	Fast = 3,
}

public enum EnemyState{
	Walking = 1,
	Dead = 2,
	Alert = 3,
}
