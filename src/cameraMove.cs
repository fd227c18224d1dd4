/*
 * Free-fly camera. W/S, A/D and Q/E move along the camera's own forward, right and up axes at
 * speed units per second. Holding the right mouse button turns it in place: yaw x and pitch y
 * build up from mouse movement. Pitch is clamped to -20..80 degrees and roll stays 0.
 */
using UnityEngine;

public class cameraMove : MonoBehaviour
{
	public float speed = 1;
	[HideInInspector]
	private float xSpeed = 250.0f;
	private float ySpeed = 120.0f;


	private float yMinLimit = -20f;
	private float yMaxLimit = 80f;
	private float x = 0.0f;
	private float y = 0.0f;

	void Start()
	{
		// Yaw and pitch start from the current rotation, so the first drag continues from the
		// current view.
		Vector3 angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x;
	}

	/// <summary>
	/// Wraps once by 360, then clamps; -370 becomes -10, which lies within -20..80.
	/// </summary>
	static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;
		return Mathf.Clamp(angle, min, max);
	}

	void Update()
	{		
		if (Input.GetKey(KeyCode.W))
		{
			// Moves relative to the camera's own axes, so W follows the view direction, tilt
			// included.
			gameObject.transform.Translate(new Vector3(0, 0, speed * Time.deltaTime), gameObject.transform);
		}
		if (Input.GetKey(KeyCode.S))
		{
			gameObject.transform.Translate(new Vector3(0, 0, -1f * speed * Time.deltaTime), gameObject.transform);
		}
		if (Input.GetKey(KeyCode.A))
		{
			gameObject.transform.Translate(new Vector3(-1f * speed * Time.deltaTime, 0, 0), gameObject.transform);
		}
		if (Input.GetKey(KeyCode.D))
		{			
			gameObject.transform.Translate(new Vector3(Time.deltaTime * speed, 0, 0), gameObject.transform);
		}
		if (Input.GetKey(KeyCode.Q))
		{
			gameObject.transform.Translate(new Vector3(0, Time.deltaTime * speed, 0), gameObject.transform);
		}
		if (Input.GetKey(KeyCode.E))
		{
			gameObject.transform.Translate(new Vector3(0, -1f * Time.deltaTime * speed, 0), gameObject.transform);
		}
		if (Input.GetMouseButton(1))
		{
			// Each mouse axis unit turns yaw by 250 × 0.02 = 5 degrees and pitch by 120 × 0.02 =
			// 2.4. Pitch is subtracted, so moving the mouse up tilts the view up.
			x += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
			y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;

			y = ClampAngle(y, yMinLimit, yMaxLimit);
			var rotation = Quaternion.Euler(y, x, 0);
			transform.rotation = rotation;
		}		
	}
}
