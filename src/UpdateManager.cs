/*
 * Checks a server for a newer build and, if one is offered, downloads and installs the APK.
 * CheckUpdate clears any open window or progress dialog, builds a query from version, client id
 * and language, and starts WaitForRequest. WaitForRequest parses the JSON into UpdateInfo and
 * shows a toast, an update window or a failure window. Accepting the update starts a background
 * thread whose WebClient callbacks dispatch back to the main thread, where the dialog is updated
 * and installapk is called. OnBackPress also consults mProgressDialog and mCurrentShowWindow.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Net;
using LitJson;

public class UpdateManager : MonoBehaviour {
	private const string fileName = "com.pelbefen.phone.planet.apk";

	private GameObject mCurrentShowWindow;
	private UpdateInfo mUpdateInfo;
	public string UPDATE_URL = "http://upgrade.example/upgrade/getupgrade?";
	private int clientid = 26;
	private ProgressDialog mProgressDialog;
	private string currDownFile = string.Empty;

	public void CheckUpdate()
	{
			if (mCurrentShowWindow != null) {
				Destroy (mCurrentShowWindow);
				mCurrentShowWindow = null;
			}

			if (mProgressDialog != null) {
					Destroy (mProgressDialog);
			}	
			string versionName = Util.GetVersionName ();
			string url = UPDATE_URL + "version=" + versionName + "&clientid=" + clientid +"&lang="+Util.GetSystemLanguage();
			Debug.Log("Update url=" + url);
			mProgressDialog=ProgressDialog.showProgressDialog ("正在检查更新...");
			StartCoroutine(WaitForRequest(url));
	}

	private IEnumerator WaitForRequest(string url)
	{
			WWW www = new WWW(url);

			// wait until the download is done
			yield return www;
			if (mProgressDialog != null) {
				mProgressDialog.dismiss ();
			}
			if(www.error == null)
			{
					mUpdateInfo = new UpdateInfo(www.text);
					// Any rtn other than 0 means no update is offered. UpdateInfo fills the other
					// fields only when rtn is 0.
					if(mUpdateInfo.rtn !=0)
					{
							Toast.showToast("当前已为最新版本");
					}else {
							string showmessage= "最新版本：" + mUpdateInfo.new_version + "\n更新内容：\n" + mUpdateInfo.introduction;
							mCurrentShowWindow = showUpdateWindow("发现新版本",showmessage,delegate
							{
										Debug.Log("start download file");
										mProgressDialog=ProgressDialog.showProgressDialog ("正在下载...");
										// The APK path is kept in currDownFile so
										// DownloadCompleted can install that same file.
										currDownFile = Application.persistentDataPath + "/"+fileName;
									    Loom.StartSingleThread(OnThreadStart, System.Threading.ThreadPriority.Normal, true);
							},delegate
							{
								// Cancelling quits the app only when upgrade_type is 2. Any other
								// type just closes the window.
								if(mUpdateInfo.upgrade_type == 2)
								{
									Application.Quit();
								}
							});
					}

			}else{
					// On a request error, a failure window is shown and destroyed 2 seconds later.
					mCurrentShowWindow = Instantiate(Resources.Load("prefabs/CheckUpdateFailWindow")) as GameObject;
					mCurrentShowWindow.transform.SetAsLastSibling();
					StartCoroutine(DelayToInvoke.DelayToInvokeDo(()=>{
						Destroy(mCurrentShowWindow);
					},2f));
					
			}
	}

	/// <summary>
	/// GameObject.Find searches the scene by name, so these lookups rely on the names matching the
	/// new window's children. Clearing listeners first means each button runs only this window's
	/// action. Both buttons destroy the window before running their action.
	/// </summary>
	private GameObject showUpdateWindow(string title, string message,UnityAction updateAction,UnityAction cancelAction)
	{
			Debug.Log("message="+message);
			GameObject mWindow=Instantiate (Resources.Load ("prefabs/UpdateWindow")) as GameObject;
			mWindow.transform.SetAsLastSibling ();
			GameObject mText = GameObject.Find ("UpdateMessage");
			Text text = mText.GetComponent<Text> ();
			if (message != null) {
				text.text = message;
			}
			GameObject mUpdateButton = GameObject.Find ("UpdateNow");
			Button updateButton = mUpdateButton.GetComponent<Button>();
			updateButton.onClick.RemoveAllListeners();
			updateButton.onClick.AddListener (delegate() {
				Destroy(mWindow);
				updateAction();
			});

			GameObject mCancelButton = GameObject.Find ("Cancel");
			Button cancelButton = mCancelButton.GetComponent<Button> ();
			cancelButton.onClick.RemoveAllListeners ();
			cancelButton.onClick.AddListener (() => {
				Destroy(mWindow);
				cancelAction();
			});

			return mWindow;

	}

	private void OnThreadStart()
	{
		    using (WebClient client = new WebClient())
		    {
			client.DownloadProgressChanged+=new DownloadProgressChangedEventHandler(ProgressChanged);
			client.DownloadFileCompleted+=new System.ComponentModel.AsyncCompletedEventHandler(DownloadCompleted);
			Debug.Log("currDownFile="+currDownFile);
			client.DownloadFileAsync(new System.Uri(mUpdateInfo.upgrade_url),currDownFile);
		    }
	}

	/// <summary>
	/// Runs on the WebClient's thread, so the dialog is only touched inside the dispatch to the
	/// main thread.
	/// </summary>
	private void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
			Debug.Log("e="+e.BytesReceived+",total="+e.TotalBytesToReceive);
			Loom.DispatchToMainThread (() => {
					if(mProgressDialog !=null)
                    {
						mProgressDialog.updateMessage("正在下载"+e.ProgressPercentage+"%...");
                    }
			}, false, true);

    }

	// Installs only once the whole file is written, whether or not its length was known.
	private void DownloadCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
	{
			Loom.DispatchToMainThread (() => {
					// If OnBackPress has already nulled mProgressDialog, the download still
					// finishes but nothing is installed. A failed or cancelled download is not
					// installed either.
					if(mProgressDialog !=null && e.Error == null && !e.Cancelled)
					{
						mProgressDialog.dismiss();
						Util.installapk(currDownFile);
					}
			}, false, true);
	}

	/// <summary>
	/// Handles a back press by closing a visible progress dialog first, otherwise an open update or
	/// failure window. Returns false when neither is open, so UIMain handles the press.
	/// </summary>
	internal bool OnBackPress ()
	{
		  if (mProgressDialog != null && mProgressDialog.isShowing()) {
			    mProgressDialog.dismiss();
				mProgressDialog = null;
				return true;
		  }

		  if (mCurrentShowWindow != null) {
				Destroy(mCurrentShowWindow);
				return true;
		  }

		  return false;
	}

	public class UpdateInfo{
		public string new_version;
		public int upgrade_type;
		public string upgrade_url;
		public int show_type;
		public string introduction;
		public long filesize;
		public int rtn=-1;
		
		
		public UpdateInfo(string jsonString)
		{
				JsonData jsondata = LitJson.JsonMapper.ToObject(jsonString);
				// rtn decides whether anything else is read. upgrade_type and show_type stay 0
				// when their text is "null".
				rtn = int.Parse(jsondata["rtn"].ToString());
				if(rtn==0)
				{
						
						new_version = jsondata["new_version"].ToString();
						string t = jsondata["upgrade_type"].ToString();
						if(t!=null && t!="null")
						upgrade_type = int.Parse(t);
						t= jsondata["show_type"].ToString();
						if(t!=null && t!="null")
						show_type = int.Parse(t);
						upgrade_url = jsondata["upgrade_url"].ToString();
						introduction = jsondata["introduction"].ToString();
						filesize =  long.Parse(jsondata["filesize"].ToString());
				}
		}
	}

}
