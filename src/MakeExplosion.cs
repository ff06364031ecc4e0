/*
 * A growing blast: each frame it adds 1.3 to every scale axis, it is destroyed 3.5 s after Start,
 * and any Enemy it touches loses 120 health from its SphereEnemy.
 */
using UnityEngine;

public class MakeExplosion : MonoBehaviour {
	private float growRate = 1.3f;
	private float timeDestroy = 3.5f;
	
	// Use this for initialization
	void Start () {
		// Turns the 3.5 s duration into an absolute time.
		timeDestroy = Time.time + timeDestroy;
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.time > timeDestroy) {
			Destroy(this.gameObject);
		}
		Vector3 newScale = new Vector3(transform.localScale.x+growRate, transform.localScale.y+growRate, transform.localScale.z+growRate);
		transform.localScale = newScale;
	}

	void OnTriggerEnter(Collider other) {
		if (other.tag == "Enemy") {
			Debug.Log("Kill");
			SphereEnemy sm = other.transform.GetComponent<SphereEnemy>();
			sm.health -= 120;
		}
	}	
}
