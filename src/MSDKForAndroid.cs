/*
 * Bridges the game to the login, sharing and reminder features of the Android activity; most
 * public methods fetch the current activity through UnityPlayer and call a Java method on it by
 * name. Login requests store a one-shot callback and show a full-screen waiting overlay.
 * LoginSuccess and LoginFail remove the overlay and report "success" or "fail", either to that
 * callback or, when none is stored, as an MSDK_LOGIN_CALLBACK notification. Guest login completes
 * at once using the device id, and several handlers switch to or re-enter the LoginForTencent
 * scene.
 */
using UnityEngine;
using System;

public class MSDKForAndroid : SingletonMono<MSDKForAndroid>
{
	private GameObject m_prefabWaiting;
	private GameObject m_waiting;

	/// <summary>
	/// Set by the login requests and cleared after its single call, so a later result with no new
	/// request goes to the notification center instead.
	/// </summary>
	System.Action<string> m_loginCallback;

	protected override void Awake()
	{
		base.Awake();
		// The waiting overlay prefab is loaded once here; StartWaiting needs it.
		m_prefabWaiting = Resources.Load<GameObject>("Waiting");
	}

	void Start()
	{
		
	}

	protected override bool isGlobalScope
	{
		get { return true; }
	}

	//初始化MSDK
	public void InitMSDK()
	{
		StartWaiting();
	}

	//自动登录
	public void AutoLogin(Action<string> loginCallback)
	{
		m_loginCallback = loginCallback;

		// The using blocks release the JNI references to the player class and the activity after
		// each call.
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
		{
			jo.Call("autoLogin");
		}

		// The overlay stays until LoginSuccess or LoginFail runs.
		StartWaiting();
	}
	
	//唤醒登录
	public void LoginWakeupPlatform(Action<string> loginCallback)
	{
		m_loginCallback = loginCallback;
		Debug.Log("MSDK LoginWakeupPlatform1111");
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
		{
			jo.Call("loginWakeupPlatform");
		}

		StartWaiting();
	}

	//QQ登录
	public void LoginQQ(Action<string> loginCallback)
	{
		m_loginCallback = loginCallback;

		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
		{
			jo.Call("loginQQPlatform");
		}

		StartWaiting();
	}

	//微信登录
	public void LoginWeChat(Action<string> loginCallback)
	{
		m_loginCallback = loginCallback;

		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
		{
			jo.Call("loginWXPlatform");
		}

		StartWaiting();
	}

	//游客登录
	public void LoginGuest(Action<string> loginCallback)
	{
		// Passes the Java side the record file name as it stands before LoginSuccess replaces it.
		// Then completes locally, with the device id as the user id and no waiting overlay.
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
		{
			jo.Call("unLogin", AppConfig.recordFileName);
		}
		LoginSuccess(SystemInfo.deviceUniqueIdentifier);
	}

	//登出
	public void Loginout()
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
		{
			jo.Call("loginout");
		}
	}

	public void ShareGame()
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
		{
			jo.Call("shareGame");
		}

		StartWaiting();
	}

	//分享到微信朋友圈
	public void ShareToWeChatFriendsCenter(string path)
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
		{
			jo.Call("shareToWechatFriendsCenter", path);
		}
	}

	//分享到微信
	public void ShareToWeChatFriend(string path)
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
		{
			jo.Call("shareToWechatFriend", path);
		}
	}
	
	//分享到QQ
	public void ShareToQQFriend(string path)
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
		{
			jo.Call("shareToQQFriend", path);
		}
	}

	//分享到QQ空间
	public void ShareToQQZone(string path)
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
		{
			jo.Call("shareToQQZone", path);
		}
	}

	public string GetCurrentPlatform()
	{
		string platform = "unknown";
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
		{
			// The Java result replaces the "unknown" default.
			platform = jo.Call<string>("currentPlatform");
		}
		
		return platform;
	}

	public void StartWaiting()
	{
		// At most one overlay exists; repeated calls while it is shown do nothing.
		if(m_waiting == null)
		{
			m_waiting = Instantiate(m_prefabWaiting);
			RectTransform rectTransform = m_waiting.GetComponent<RectTransform>();
			// Parents to the first Canvas found, so a Canvas must exist in the scene. Zeroing the
			// offsets makes the overlay stretch over it.
			rectTransform.SetParent(FindObjectOfType<Canvas>().transform);
			rectTransform.localScale = Vector3.one;
			rectTransform.anchoredPosition3D = Vector3.zero;
			rectTransform.offsetMax = Vector2.zero;
			rectTransform.offsetMin = Vector2.zero;
		}
	}

	public void StopWaiting()
	{
		if(m_waiting != null)
		{
			Destroy(m_waiting);
			m_waiting = null;
		}
	}

	private void LoginSuccess(string openId)
	{
		// Starts a GET request reporting the escaped user and device ids, with nulls sent as empty
		// strings; the response is not waited for.
		WWW www = new WWW(AppConfig.serverUrl + "/android/record?user_id=" + Uri.EscapeDataString(openId ?? string.Empty) + "&iphone_id=" + Uri.EscapeDataString(SystemInfo.deviceUniqueIdentifier ?? string.Empty));
		// The open id becomes the record file name that later guest logins pass to Java.
		AppConfig.recordFileName = openId;
		StopWaiting();

		if(m_loginCallback != null)
		{
			m_loginCallback("success");
			m_loginCallback = null;
		}
		else
			NotificationCenter.GetNotifictionCenter().Post("MSDK_LOGIN_CALLBACK", "success");
	}

	private void LoginFail(string errorCode)
	{
		// Logs the error code only when one is given, then finishes like LoginSuccess but reports
		// "fail".
		if(errorCode != null && errorCode.Length > 0)
		{
			Debug.LogError("MSDKForAndroid - LoginFail, ErrorCode:" + errorCode);
		}

		StopWaiting();

		if(m_loginCallback != null)
		{
			m_loginCallback("fail");
			m_loginCallback = null;
		}
		else
			NotificationCenter.GetNotifictionCenter().Post("MSDK_LOGIN_CALLBACK", "fail");
	}

	private void OnShareFinish(string status)
	{
		if(status != null && status.Length > 0)
		{
			Debug.Log("MSDKAndroid - OnShareFinish, Status:" + status);
		}

		// Removes the overlay that ShareGame showed.
		StopWaiting();
	}

	/// <summary>
	/// 健康游戏忠告
	/// </summary>
	public void AloneRemind()
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
		{
			jo.Call("aloneRemind");
		}
	}
	
	//前往登录界面
	#region Observer
	private void OnGoToLoginScene(string code)
	{
		// On the login scene already, it asks Java to log in with a different account; otherwise
		// it loads that scene.
		if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("LoginForTencent"))
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call("loginDiffAccount");
			}
		}
		else
			UnityEngine.SceneManagement.SceneManager.LoadScene("LoginForTencent");

	}
	
	//登出
	private void OnLoginout(string code)
	{
		// Logs out and returns to the login scene only from other scenes; on the login scene
		// nothing happens.
		if(!UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("LoginForTencent"))
		{
			Loginout();
			UnityEngine.SceneManagement.SceneManager.LoadScene("LoginForTencent");
		}
	}

	#endregion

	//获取版本号
	public string GetVersion()
	{
		string version = Application.version;
		return version;

	}

	//设置进入的登录场景--退出到场景
	public void SetToLoginScene(string code)
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
		{
			jo.Call("setLoginScene", code);
		}
	}
}
