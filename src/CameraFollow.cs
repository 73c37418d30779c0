/*
 * Keeps the camera on the main car after each frame's movement, 15 units back on z, with x and y
 * clamped to the border fields.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {

	private Vector3 cameraVelocity = Vector3.zero;
	
	public float leftBorder = -18;
	public float rightBorder = 18;
	public float topBorder = 28;
	public float bottomBorder = -28;

	/// <summary>
	/// Re-resolved from GameMgr.inst.mainCar on every access; while it is null, LateUpdate leaves
	/// the camera where it is.
	/// </summary>
	private PlayerCar mainCar{
		get{
			if (GameMgr.inst.mainCar == null) {
				return null;
			}
			return GameMgr.inst.mainCar.GetComponent<PlayerCar>();
		}
	}

	void Awake(){


	}

	void LateUpdate () {
		if (mainCar == null) {
			return;
		}

		transform.position = Vector3.SmoothDamp( transform.position, mainCar.transform.position + new Vector3(0f,0f,-15f), ref cameraVelocity, 0f);
		Vector3 temp =transform.position;
		// Only z survives from SmoothDamp, because x and y are overwritten with the car's clamped
		// position. With the default borders, a car at (25, 10) puts the camera at (18, 10).
		temp.x = Mathf.Clamp( mainCar.transform.position.x ,leftBorder,rightBorder );
		temp.y = Mathf.Clamp( mainCar.transform.position.y ,bottomBorder,topBorder );
		transform.position = temp;

	}
}
