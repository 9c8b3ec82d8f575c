/*
 * Receives string messages from the Android side and forwards each one to the CameraController
 * fetched from mMainCamera in Start.
 */
using UnityEngine;

public class Unity3DForAndroid : MonoBehaviour {

	public GameObject mMainCamera;
	private CameraController mCameraController;
	void Start () {
		
		if (mMainCamera != null) {
			mCameraController = mMainCamera.GetComponent<CameraController> ();
		}
	}

	public void AndroidClick(string message)
	{
		mCameraController.OnRemoteClick ();
	}

	public void AndroidShake(string message)
	{
	}

	public void AndroidSlowFlip(string message)
	{
		// Expects two numbers joined by '#'. For example, "0.5#-1.2" gives x=0.5 and y=-1.2,
		// parsed with the current culture.
		string[] msgs = message.Split ('#');
		double x = double.Parse (msgs [0]);
		double y = double.Parse (msgs [1]);
		Debug.Log ("AndroidSlowFlip x="+x+",y="+y);
		mCameraController.OnRemoteSlowFlip (x, y);
	}

	public void AndroidActionBack(string message)
	{
		mCameraController.OnRemoteBackPress ();
	}

	public void AndroidFilpDiretion(string message)
	{
		// The message must be an integer string.
		int direction = int.Parse (message);
		mCameraController.OnRemoteFlip (direction);
	}

	public void setStarDetail(int position)
	{
		mCameraController.openDetailOfStar (position);
	}

}
