/*
 * Sends analytics records to a tracking server as JSON posted in a form field named content. Login
 * and Event each build a dictionary tagged with a type, game id and user id, serialize it, and
 * start a coroutine that posts it and logs any network or HTTP error. SetEnable switches both off.
 * Login also attaches a device identifier read on Android when the phone-state permission is
 * granted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

public class MyTracking : MonoBehaviour {

	private static MyTracking _instance;

	public static MyTracking instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<MyTracking>();
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// Checked at the start of Login and Event; posts already started still finish.
	/// </summary>
	private bool enable = true;

	public void SetEnable(bool value){
		enable = value;
	}

	public void Login(int user_id, string channel, string device_id, string account_id, string open_info, string login_ip, string country, bool is_new, string ab_test){
		if(!enable){
			return;
		}

		Dictionary<string, object> data = new Dictionary<string, object>();
		data["type"] = "login";
		data["gameid"] = BuildSettings.instance.BraneVioID;
		data["userid"] = user_id;
		data["channel"] = channel;
		data["device_id"] = device_id;
		data["account_id"] = account_id;
		data["open_info"] = open_info;
		data["login_ip"] = login_ip;
		data["country"] = country;
		data["is_new"] = is_new;
		data["ab_test"] = ab_test;
		data["imei"] = this.getIMEI();
		this.StartCoroutine(this.TrackingPost(CloudNet.instance.trackingServer, DataParser.ObjectToJson(data)));
	}
	
	/// <summary>
	/// Optional fields are added only when non-null, so the server sees missing keys rather than
	/// nulls. Unlike Login, this returns early when no tracking server is set.
	/// </summary>
	public void Event(string eventId, string label = null, object value = null, object param = null){
		if(!enable){
			return;
		}

		if(string.IsNullOrEmpty(CloudNet.instance.trackingServer)){
			return;
		}
		
		Dictionary<string,object> data = new Dictionary<string, object>();
		data["type"] = "event";
		data["gameid"] = BuildSettings.instance.BraneVioID;
		data["userid"] = Singleton<PlayerData>.Instance.id;
		data["event"] = eventId;
		
		if(label != null){
			data["label"] = label;
		}
		if(value != null){
			data["value"] = value;
		}
		if(param != null){
			data["param"] = param;
		}
		data["sample"] = Singleton<MyABTest>.Instance.tag;
		
		this.StartCoroutine(this.TrackingPost(CloudNet.instance.trackingServer, DataParser.ObjectToJson(data)));
	}

	IEnumerator TrackingPost(string url, string content){
		WWWForm form = new WWWForm();
		form.AddField("content", content);

		UnityWebRequest www = UnityWebRequest.Post(url, form);
		yield return www.SendWebRequest();
		
		if (www.isNetworkError || www.isHttpError)
		{
			Debug.LogError("TrackingPost error :" + www.error);
		}
		// Disposed once the request completes, whether or not it failed.
		www.Dispose();
	}

	string getIMEI(){
		string imei = null;
		if (Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaClass contextCompat = new AndroidJavaClass("android.support.v4.content.ContextCompat");
			if (unityPlayer != null && contextCompat != null)
			{
				AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				int permission = contextCompat.CallStatic<int>("checkSelfPermission", currentActivity, "android.permission.READ_PHONE_STATE");
				// 0 is Android's PERMISSION_GRANTED; without the permission imei stays null and is
				// sent as null.
				if (permission == 0)
				{
					AndroidJavaObject telephonyService = currentActivity.Call<AndroidJavaObject>("getSystemService", "phone");
					imei = telephonyService.Call<string>("getDeviceId");
				}
			}
		}
		return imei;
	}
}
