/*
 * Drives a dialog whose title and message Text components are fetched in Start. Cancel hides it,
 * while confirm hides it and starts UpdateManager.CheckUpdate.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateDialogMessage : MonoBehaviour {
	public GameObject mTitleObject;
	public GameObject mMessageObject;
	public UpdateManager mUpdateManager;
	private Text mTitle;
	private Text mMessage;

	// Use this for initialization
	void Start () {
		
		mTitle = mTitleObject.GetComponent<Text> ();
		mMessage = mMessageObject.GetComponent<Text> ();

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Needs Start to have run, since mTitle and mMessage are set only there.
	/// </summary>
	public void setTitleAndMessage(string title,string message)
	{
		mTitle.text = title;
		mMessage.text = message;
	}


	public void onCancel()
	{
		gameObject.SetActive(false);
	}

	public void onCheckUpdate()
	{
		gameObject.SetActive(false);
		mUpdateManager.CheckUpdate();
	}
}
