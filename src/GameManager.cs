/*
 * Runs the match. Start caches the HUD texts, the lights and the player cube's AudioSources, asks
 * the web page for the Kongregate API, then calls gameRestart. Update recounts blocks and redraws
 * the HUD once per second. LateUpdate tops up enemies, ships and cube pickups, and ends the round
 * when shipsKilled reaches 18. gameEnd adds the time bonus, keeps the best score, submits it to
 * the page and restarts. PickupCube reads and writes its public cubePickups, score and timeBonus.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {
	private float timeScore;
	private float timeWave;
	
	private float waitScore = 1f;
	private float waitWave;
	
	public bool IsKongregate;
	public int UserId;
	public string UserName = "Guest";
	public string GameAuthToken = string.Empty;
	
	public int score;
	public int bestScore;

	public float timeBonus = 300f;
	private float timeBonusStart = 300f;
	private float timeStart;

	public int blocks;
	public int wave;
	
	public int enemies;
	public int enemyId;
	public int ships;
	public int shipId;
	public int shipsKilled;
	
	public int cubePickups;
	public float fieldWidth = 1000f;
	public float fieldHeight = 1000f;
	
	public string strGameOver;
	public bool gameOver;
	
	private GUIText myGuiTextScore;
	private GUIText myGuiTextMessage;
	
	private AudioClip soundRoundOver;
	
	private Light dirLight1;
	private Light dirLight2;
	private Light dirLight3;
	
	private PlayerMove playerMove;
	
	private string strMusic = "Music On";
	
	private bool screenEscape;
	private AudioSource[] audioSources;

	//kongregate callback method
	private void OnKongregateAPILoaded(string pUserInfoString)
	{
		IsKongregate = true;
		// Expects "id|name|token". int.Parse throws if the first part is not a number, and fewer
		// than three parts cause an index error.
		string[] userInfoParams = pUserInfoString.Split('|');
		UserId = int.Parse(userInfoParams[0]);
		UserName = userInfoParams[1];
		GameAuthToken = userInfoParams[2];
	}

	// Use this for initialization
	void Awake () {
	
	}
	
	void Start () {
		Screen.lockCursor = true;
		gameOver = false;
		myGuiTextScore = GameObject.Find("GUITextScore").GetComponent<GUIText>();
		myGuiTextMessage = GameObject.Find("GUITextMessage").GetComponent<GUIText>();
		myGuiTextMessage.text = string.Empty;
		
		soundRoundOver = (AudioClip)Resources.Load("Audio/round_over");
			
		dirLight1 = GameObject.Find("DirectionalLight1").GetComponent<Light>();
		dirLight2 = GameObject.Find("DirectionalLight2").GetComponent<Light>();
		dirLight3 = GameObject.Find("DirectionalLight3").GetComponent<Light>();
		
		// The script runs only when the page defines kongregateUnitySupport. It asks that helper
		// to call OnKongregateAPILoaded on the object named KongregateAPI.
		Application.ExternalEval("if(typeof(kongregateUnitySupport) != 'undefined'){ kongregateUnitySupport.initAPI('KongregateAPI', 'OnKongregateAPILoaded');}");
		
		audioSources = GameObject.Find("PlayerCube").GetComponentsInChildren<AudioSource>();
		
		// This call must come after the lookups above, because it writes to myGuiTextMessage and
		// sets playerMove, which Update reads for the HUD.
		gameRestart();
	}

	void Update () {
		if (Input.GetKeyDown(KeyCode.Tab)) {
			screenEscape = !screenEscape;
			Screen.lockCursor = false;
		} else if (screenEscape == false) {
			Screen.lockCursor = true;
		}
		
		//Set main game loop timeScore/timeWave stopwatch here
		if (Time.time > timeScore) {
			timeScore = Time.time + waitScore;
			
			blocks = GameObject.FindGameObjectsWithTag("Block").Length;
			timeBonus = timeBonusStart - (Time.time - timeStart);
			if (timeBonus < 0) {
				timeBonus = 0;
			}
			
			myGuiTextScore.text = "Time:"+(int)timeBonus+"\nScore:"+score+"\nBest:"+bestScore+"\nships:"+(18-shipsKilled)+"\nLaser:"+playerMove.weaponAmmoCount[3]+"\nRocket:"+playerMove.weaponAmmoCount[4]+"\n\n"+strGameOver;
			float myLight = 0.3f*(blocks/300f);
			dirLight1.intensity = 0.55f;
			dirLight2.intensity = 0.15f;
			dirLight3.intensity = 0.15f;
		}
		
		// The check runs every frame, but blocks is refreshed only once a second. gameRestart sets
		// blocks to 300 so that a restart does not trip it at once.
		if (blocks < 10) {
			gameOver = true;
			strGameOver = "GAME OVER";
			myGuiTextMessage.text = strGameOver;				
		}
	}
	
	void LateUpdate () {
		// Each branch spawns at most one object per frame, so the counts climb to 20 enemies, 18
		// ships and 10 cube pickups over successive frames. A PickupCube that is collected or
		// falls below y 0 lowers cubePickups, which brings a replacement.
		if (enemies < 20) {
			enemies++	;
			makeMonster();
		}
		
		if (ships < 18) {
			ships++;
			makeShip();
		}
		if (shipsKilled == 18) {
			gameEnd();
		}
		
		if (cubePickups < 10) {
			cubePickups++;
			float pickupX = Random.Range(-1f * (fieldWidth-100), fieldWidth-100);
			float pickupY = 900;
			float pickupZ = Random.Range(-6000, 0);
			Vector3 pickupPos = new Vector3(pickupX, pickupY, pickupZ);
			GameObject pickupCube = (GameObject)Instantiate(Resources.Load("CubePickup"), pickupPos, Quaternion.identity);
		}
		
		// The first wave ticks 5 s after a restart, then every 150 s, and none tick after game
		// over.
		if (Time.time > timeWave && !gameOver) {
			timeWave = Time.time + waitWave;
			wave++;
			
			if (wave > 0) {
			}
		}
	}

	void OnGUI () {
        if (GUI.Button(new Rect(20,20,200,25), "Restart(Tab to toggle cursor)")) {
			Application.LoadLevel(Application.loadedLevel);
			cubePickups = 0;
			gameRestart();
		}
        if (GUI.Button(new Rect(20,46,70,25), strMusic)) {
			if (strMusic == "Music On") {
				strMusic = "Music Off";
				// Index 2 of the PlayerCube's child AudioSources is the channel this button mutes
				// and unmutes.
				audioSources[2].volume = 0;
			} else if (strMusic == "Music Off") {
				strMusic = "Music On";
				audioSources[2].volume = 1;			
			}
		}
	}
		
	private void makeMonster () {
		float monsterX = Random.Range(-1f * (fieldWidth-100), fieldWidth-100);
		float monsterZ = Random.Range(-7000, 500);
		float monsterY = Random.Range(500, 600);
		Vector3 monsterPos = new Vector3(monsterX, monsterY, monsterZ);
		GameObject monster = (GameObject)Instantiate(Resources.Load("SphereEnemy"), monsterPos, Quaternion.identity);
	}
		
	private void makeShip () {
		//spawn ship
		float shipX = Random.Range(-1f * (fieldWidth-100), fieldWidth-100);
		float shipZ = 780;
		float shipY = Random.Range(100, 500);
		Vector3 shipPos = new Vector3(shipX, shipY, shipZ);
		GameObject smallShip = (GameObject)Instantiate(Resources.Load("SphereShip"), shipPos, Quaternion.identity);
	}	
		
	private void gameRestart () {
		//Enemies
		enemies = 0;
		// enemies ends at 1, so LateUpdate tops it up to 20 again, while ships restarts from 0 for
		// a fresh set of 18.
		enemies = enemies+1;
		ships = 0;
		gameOver = false;
		if (bestScore == 0) {
			myGuiTextMessage.text = "Controls\n"+
				"Press and hold 'E' or right-mouse click\n" +
				"  grapple large-thin floating grapple blocks within grapple distance\n" +
				"  if grapple fails will see white aim circle\n" +
				"\nLeft-mouse click - fire lasers/rockets\n" +
				"\n'1' choose lasers\n" +
				"'2' choose rockets(place aim marker over target ship within range to fire)\n" +
				"\n'Space bar' - accelerate downward\n" +
				"\nYellow glowing boxes - more ammo or score points" +
				"\n\nEach laser hit = 20 points, each rocket hit = 60 points" +
				"\nWhen lasers >= 50 and rockets >= 12, each box = 50 points" +
				"\nEach bonus time second left when the ships are all cleared is worth 50 points"
				;
				
		}
		
		//Score points
		score = 0;
		enemyId = 0;
		shipId = 0;
		blocks = 300;
		wave = 0;
		timeWave = Time.time+5;
		waitWave = 150f;
		timeStart = Time.time;
		shipsKilled = 0;
		playerMove = GameObject.Find("MainCamera").GetComponent<PlayerMove>();
		playerMove.gameRestart();
	}
	
	private void gameEnd () {
		audio.PlayOneShot(soundRoundOver);
		
		// The bonus is truncated to whole seconds. For example, clearing the ships 240 s after the
		// start gives 60 × 50 = 3000 bonus points.
		float bonusTime2 = (int)(timeBonusStart - (Time.time - timeStart));
		if (bonusTime2 > 0) {
			score += (int)(bonusTime2 * 50);
		}
		
		if (score > bestScore) {
			bestScore = score;
		}
		Debug.Log("score:"+score);
		Application.ExternalCall("kongregate.stats.submit", "score", score);
		// Restarting resets score but keeps bestScore.
		gameRestart();
	}	
}
