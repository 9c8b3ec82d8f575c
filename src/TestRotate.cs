/*
 * While the left button is held, mouse drag spins the object around the camera's axes; on release,
 * iTween feeds the last drag speed back through the same rotation methods.
 */
using UnityEngine;

public class TestRotate : MonoBehaviour {
	public Vector2 flipSpeedOff;
	public float speed = 1f;
 
	void Update() { 
		if (Input.GetMouseButton (0)) {
			// Dividing by deltaTime turns the per-frame delta into a rate, e.g. 0.1 / 0.02 / 5 =
			// 1.
			float Offx = -Input.GetAxis ("Mouse X") / Time.deltaTime / 5;
			float Offy = Input.GetAxis ("Mouse Y") / Time.deltaTime / 5;
			rotateStarUp (Offx);
			rotateStarRight (Offy);
			// A still frame keeps the previous drag speed for the release spin.
			if (Offx != 0 || Offy != 0) {
				flipSpeedOff = new Vector2(Offx ,Offy );
			}
		}

		if (Input.GetMouseButtonUp (0)) {
			// This local shadows the speed field.
			float speed = 1f;

			float x = flipSpeedOff.x ;
			float y = flipSpeedOff.y;

			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", x* speed , "time", 0.5f, "onupdate", "rotateStarUp", "onupdatetarget", gameObject, "easetype",iTween.EaseType.easeOutExpo));
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", y * speed, "time", 0.5f, "onupdate", "rotateStarRight", "onupdatetarget", gameObject, "easetype",iTween.EaseType.easeOutExpo));
			flipSpeedOff = new Vector2 (0, 0);
		}
	}

	//绕Up轴旋转 （水平移动）
	void rotateStarUp(float val){
		// The camera's up axis in world space makes the spin follow screen directions.
		Vector3 currRotate = Camera.main.transform.up * val * speed;
		transform.Rotate (currRotate, Space.World);
	}
	//绕right轴旋转（垂直移动）
	void rotateStarRight(float val){
		Vector3 currRotate = Camera.main.transform.right * val * speed;
		transform.Rotate (currRotate, Space.World);
	}
}
