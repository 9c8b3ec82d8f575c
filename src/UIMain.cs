/*
 * Runs an animated panel that starts zoomed in and shows the app version. A back press is first
 * offered to UpdateManager, then to an open suggestion panel, and otherwise closes this panel.
 * dismiss and onSuggestButtonAnimEnd only read Animator flags, so they act after OnBackPress or
 * OnSuggestClick has set those flags.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIMain : MonoBehaviour {
	private Text mVersionText;

	private UpdateManager mUpdateManager;
	private GameObject mSuggestPanel;
    private Animator mAnimator;

    // Use this for initialization
    void Start () {
			mUpdateManager = gameObject.GetComponent<UpdateManager> ();
			mAnimator = gameObject.GetComponent<Animator> ();
			mAnimator.SetBool("enter_zoom_in",true);
			GameObject mVersion = GameObject.Find ("CurrentVersion");
			mVersionText = mVersion.GetComponent<Text> ();
			mVersionText.text = "当前版本:V" + Util.GetVersionName ();
	}
		
	public void OnSuggestClick()
	{
			Debug.Log("panelSuggest");
			mAnimator.SetBool("enter_suggest",true);
	}
		
	internal void OnBackPress ()
	{
			Debug.Log("runhere");
			bool isUpdateBackPress = mUpdateManager.OnBackPress ();
			Debug.Log("isUpdateBackPress="+isUpdateBackPress);
			// With no suggestion panel open, clearing enter_zoom_in is what later lets dismiss
			// destroy this panel. Otherwise the press goes to the suggestion panel.
			if (!isUpdateBackPress) {
                Debug.Log("mSuggestPanel="+mSuggestPanel);
                if (mSuggestPanel == null)
                {
                    mAnimator.SetBool("enter_zoom_in",false);
                }else{
                    SuggestManager mSuggest = mSuggestPanel.GetComponent<SuggestManager>();
                    mSuggest.onBackPress();
                }
			}
	}

    public void dismiss()
    {
        bool zoomin = mAnimator.GetBool("enter_zoom_in");
        Debug.Log("dismiss enter_zoom_in="+zoomin);
        // Tells CameraManager and destroys this object only after OnBackPress has cleared
        // enter_zoom_in.
        if(!zoomin)
        {
            CameraManager.Singleton.OnCloseAbout ();
            Destroy(this.gameObject);
        }
    }

    public void onSuggestButtonAnimEnd()
    {
        //获取Animator下的enter_suggest参数（true/false），如果是true，那么就显示意见反馈窗口。
       bool suggest =  mAnimator.GetBool("enter_suggest");
        // Only opens the panel after OnSuggestClick has set enter_suggest. The stored reference is
        // what makes OnBackPress route presses to it.
        if(suggest)
        {
            mSuggestPanel = Instantiate (Resources.Load ("prefabs/SuggestPanel")) as GameObject;
        }
    }
}
