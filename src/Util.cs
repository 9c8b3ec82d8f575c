/*
 * Wraps Android calls made through Unity's Java bridge: locale language, package version code and
 * name, and APK installation via the current activity. The activity is fetched once and cached in
 * a static field. Off Android, the language falls back to Application.systemLanguage and the
 * versions to fixed values.
 */
using System;
using UnityEngine;

public class Util {
	private static AndroidJavaObject context;
	private static AndroidJavaObject getContext(){
				if ( context == null) {
						AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
						context = up.GetStatic<AndroidJavaObject>("currentActivity");
				}

				return context;
		}

	public static string GetSystemLanguage(){
				if(Application.platform == RuntimePlatform.Android)
				{
					AndroidJavaClass cls_Locale = new AndroidJavaClass("java/util/Locale");
					AndroidJavaObject obj_Locale = cls_Locale.CallStatic<AndroidJavaObject>("getDefault");
					string country = obj_Locale.Call<string>("getCountry");
					string lanage = obj_Locale.Call<string>("getLanguage");
					// Returns zh_tw only for country TW with language zh, compared
					// case-insensitively. Every other locale returns just its language code, such
					// as en.
					if(country.ToLower()=="tw"&&lanage.ToLower()=="zh")
					lanage="zh_tw";
					return lanage;
				}else{
						return Application.systemLanguage.ToString();
				}
	}
		
	public static int GetVersionCode(){
					if(Application.platform == RuntimePlatform.Android)
					{
					AndroidJavaObject context = getContext();
					AndroidJavaObject packageManager = context.Call<AndroidJavaObject>("getPackageManager");  
					string package= context.Call<string>("getPackageName");
					// Flags 0 request basic package info, which includes the versionCode read here
					// and the versionName read the same way below.
					AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", package, 0);
					return packageInfo.Get<int> ("versionCode");
					}else {
						return 1;
					}
				
		}
		
		public static string GetVersionName(){
							if(Application.platform == RuntimePlatform.Android)
							{
							AndroidJavaObject context = getContext();
							AndroidJavaObject packageManager = context.Call<AndroidJavaObject>("getPackageManager");  
							string package= context.Call<string>("getPackageName");
							AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", package, 0);
							return packageInfo.Get<string> ("versionName");
							}else{
								// Off Android this fixed value is returned, so the update check
								// reports it as the current version.
								return "1.5.0.32";
							}
					
				}
		
	public static void installapk(string path)
	{
				AndroidJavaObject context = getContext();
				// Invokes a method named installapk on the cached activity object, passing the
				// downloaded file's path.
				context.Call("installapk",path);
	}
}
