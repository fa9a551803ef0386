// Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject) and for the Android app behind it:
// AndroidActivity plays the activity with its sign-in, share, ad and billing services and answers as the Java side does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly bool m_isActivity;

		internal AndroidJavaObject(bool isActivity)
		{
			m_isActivity = isActivity;
		}

		public void Call(string methodName, params object[] args)
		{
			Call<object>(methodName, args);
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			if (!m_isActivity)
				throw new NotSupportedException("Only the current activity answers calls here: " + methodName);
			return (ReturnType)AndroidActivity.Call(methodName, args);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		readonly string m_className;

		public AndroidJavaClass(string className) : base(false)
		{
			m_className = className;
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			if (m_className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
				return (FieldType)(object)new AndroidJavaObject(true);
			throw new NotSupportedException("No static field " + m_className + "." + fieldName);
		}
	}

	// The Android app: answers through UnitySendMessage on a later frame. Sign-in is kept in a file under persistentDataPath.
	public static class AndroidActivity
	{
		// Every call the game made, as "name" or "name(arg, ...)".
		public static List<string> calls = new List<string>();
		// Billing answers paid only when a test sets this.
		public static bool paid;

		const string kSdkObject = "MSDKForAndroid";
		const string kPayObject = "[Pay]";

		static string sessionPath
		{
			get { return Path.Combine(Application.persistentDataPath, "android_session.txt"); }
		}

		internal static object Call(string method, object[] args)
		{
			calls.Add(args == null || args.Length == 0 ? method : method + "(" + string.Join(", ", args) + ")");
			string platform = File.Exists(sessionPath) ? File.ReadAllText(sessionPath) : null;
			switch (method)
			{
			case "autoLogin":
			case "loginWakeupPlatform":
				if (platform != null)
					UnitySendMessage(kSdkObject, "LoginSuccess", OpenId(platform));
				else
					UnitySendMessage(kSdkObject, "LoginFail", "-1");
				break;
			case "loginQQPlatform":
			case "loginWXPlatform":
				platform = method == "loginQQPlatform" ? "qq" : "wx";
				Directory.CreateDirectory(Application.persistentDataPath);
				File.WriteAllText(sessionPath, platform);
				UnitySendMessage(kSdkObject, "LoginSuccess", OpenId(platform));
				break;
			case "unLogin":
			case "loginout":
			case "cLogin":
				if (platform != null)
					File.Delete(sessionPath);
				break;
			case "currentPlatform":
				return platform ?? "unknown";
			case "getPayInfo":
				bool qq = platform == "qq";
				string openId = platform != null ? OpenId(platform) : null;
				return JsonSerializer.Serialize(new Dictionary<string, string> {
					{ "sessionId", platform == null ? "" : qq ? "openid" : "hy_gameid" },
					{ "sessionType", platform == null ? "" : qq ? "kp_actoken" : "wc_actoken" },
					{ "openId", openId ?? "" },
					{ "openKey", platform == null ? "" : "key_" + openId },
					{ "payToken", platform == null ? "" : "pay_" + openId },
					{ "pf", platform == null ? "" : platform + "_android" },
					{ "pfKey", platform == null ? "" : "pfkey_" + openId },
				});
			case "pay":
				UnitySendMessage(kPayObject, "PayResult", paid ? "1" : "0");
				break;
			case "shareGame":
			case "shareToQQFriend":
			case "shareToQQZone":
			case "shareToWechatFriend":
			case "shareToWechatFriendsCenter":
				UnitySendMessage(kSdkObject, "OnShareFinish", "0");
				break;
			}
			return null;
		}

		static string OpenId(string platform)
		{
			return platform + "_" + SystemInfo.deviceUniqueIdentifier;
		}

		// As the Java side's UnityPlayer.UnitySendMessage: delivered on the next frame to the named active object.
		public static void UnitySendMessage(string objectName, string methodName, string message)
		{
			Host.Later(() => {
				GameObject target = GameObject.Find(objectName);
				if (target != null)
					target.SendMessage(methodName, message);
			});
		}
	}
}
