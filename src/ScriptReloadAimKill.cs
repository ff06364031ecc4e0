using UnityEngine;

public class ScriptReloadAimKill : MonoBehaviour {
	
	static public ScriptReloadAimKill instance;

	/// <summary>
	/// Keeps only the first instance across scene loads; a copy in a reloaded scene removes itself
	/// at once.
	/// </summary>
	void Awake(){
  		if(instance){
   			Debug.Log("destroy"); 
			DestroyImmediate(gameObject);
			return;
  		} else {
			Debug.Log("dont destroy");  
			DontDestroyOnLoad(gameObject); 
			instance = this;
		}
	}	   
	

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
