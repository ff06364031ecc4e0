using UnityEngine;

/// <summary>
/// Keeps the camera at a fixed 60 degree pitch directly over the target, offset by the target's
/// speed.
/// </summary>
public class SmoothFollow : MonoBehaviour {
	
	// The target we are following
	public Transform target;
	// Transform used for camera
	private Transform thisTransform;
	// used to store camera velocity
	private Vector3 velocity;
	private float smoothTime = 0.3f;
	
	private float carVelLerp = 0f;
	private float carVelZLerp = 0f;
	// Use this for initialization
	void Start () {
		thisTransform = transform;
		velocity = new Vector3(10.0f,10.0f,10.0f);
	}
	
	// Update is called once per frame
	void Update () {
		thisTransform.localEulerAngles = new Vector3(60.0f,0.0f,0.0f);
		float vel = target.transform.rigidbody.velocity.magnitude*2f;
		float velAbsZ = Mathf.Abs(target.transform.rigidbody.velocity.z);
		carVelZLerp = Mathf.Lerp(carVelZLerp, velAbsZ, 0.01f);
		carVelLerp = Mathf.Lerp(carVelLerp, vel, 0.01f);
		// Caps the smoothed speed so the camera never drops below 10 units above the target (30 -
		// 20).
		if (carVelLerp>20f) {
			carVelLerp = 20f;
		}
		// The z shift uses the raw speed each frame, not the smoothed one.
		Vector3 targetPos = new Vector3 (target.position.x, target.position.y + 30f - carVelLerp, target.position.z - 20f + velAbsZ);
		thisTransform.position = targetPos;
	}
}
