using UnityEngine;

public class PublicShip : MonoBehaviour
{
	AudioSource[] audioSources;
	AudioClip beep1;
	GameManager gameManager;
		
	// Use this for initialization
	void Start ()
	{
		beep1 =  (AudioClip) Resources.Load("Audio/beep1");
		audioSources = GameObject.Find("PlayerCube").GetComponentsInChildren<AudioSource>();
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Shield absorbs damage while above 20; at or below 20 the same hit also reaches health. A hit
	/// of 60 on 25 shield leaves -35 shield and takes 60 from health.
	/// </summary>
	public void ApplyDamage(int damageAmt, GameObject ship, int ignoreId, GameObject explode1){
		if(ship.gameObject.GetComponent<ScriptShip>().shield > 0){
			ship.gameObject.GetComponent<ScriptShip>().shield -= damageAmt;
		}
		
		if(ship.gameObject.GetComponent<ScriptShip>().shield > 20){
			ship.gameObject.GetComponent<ScriptShip>().shieldGlow = ship.gameObject.GetComponent<ScriptShip>().shield;
			explode1.GetComponent<ScriptExplode1>().effect = 2;
		}
		
		if(ship.gameObject.GetComponent<ScriptShip>().shield <= 20){
			explode1.GetComponent<ScriptExplode1>().effect = 0;
			ship.gameObject.GetComponent<ScriptShip>().health -= damageAmt;

		}
		
		if(ship.gameObject.GetComponent<ScriptShip>().health < 0){
			explode1.GetComponent<ScriptExplode1>().effect = 1;			
		}
		
		// Only hits whose ignoreId is -1 add score and play the beep, using the seventh
		// AudioSource under PlayerCube.
		if(ignoreId == -1){ 
			gameManager.score += damageAmt;
			audioSources[6].PlayOneShot(beep1, 0.15f);	
		}
	}
	
}
