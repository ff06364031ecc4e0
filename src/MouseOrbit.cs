/*
 * Orbits the camera around target. Mouse motion adds to yaw x and pitch y, pitch is clamped to
 * yMinLimit–yMaxLimit, and the camera sits distance units back along the rotated view.
 */
using UnityEngine;

public class MouseOrbit : MonoBehaviour {
	public Transform target;
	public float distance = 10.0f;
	public float xSpeed = 250.0f;
	public float ySpeed = 120.0f;

	public float yMinLimit = -80f;
	public float yMaxLimit = 80f;

	private float x = 0.0f;
	private float y = 0.0f;

	// Use this for initialization
	void Start () 
	{
		Vector3 angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x;

		// Make the rigid body not change rotation
		if (rigidbody) {
			rigidbody.freezeRotation = true;
		}
	}

	void LateUpdate () 
	{
		if (target) {
			x += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
			y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;

			y = ClampAngle(y, yMinLimit, yMaxLimit);

			transform.rotation = Quaternion.Euler(y, x, 0);
			transform.position = Quaternion.Euler(y, x, 0) * new Vector3(0.0f, 0.0f, -distance) + target.position;
		}
	}
	
	/// <summary>
	/// Wraps the angle once by 360 before clamping. For example, −400 becomes −40, which lies
	/// inside the ±80 defaults.
	/// </summary>
	static float ClampAngle (float angle, float min, float max) {
		if (angle < -360){
			angle += 360;
		}
		if (angle > 360){
			angle -= 360;
		}
		return Mathf.Clamp (angle, min, max);
	}
}
