using UnityEngine;

public class PlaneFX : MonoBehaviour {
	public float fxSize = 30;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Grows uniformly 0.2 per frame, tracked by x alone, then hides once it reaches fxSize.
		if (transform.localScale.x < fxSize) {
			float fadeSize = transform.localScale.x + 0.2f; 
			Vector3 newScale = new Vector3(fadeSize, fadeSize, fadeSize);
			transform.localScale = newScale;
		} else {
			transform.renderer.enabled = false;
		}
	}
}
