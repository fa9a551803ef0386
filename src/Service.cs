using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Asks the game server for its time.
/// </summary>
public class Service : SingletonMono<Service>
{
	/// <summary>
	/// Calls back with the server's Unix time in seconds; no call when the server cannot be reached.
	/// </summary>
	public void getSeverTime(Action<long> callback)
	{
		StartCoroutine(GetServerTime(callback));
	}

	private IEnumerator GetServerTime(Action<long> callback)
	{
		WWW www = new WWW(AppConfig.serverUrl + "/server/time");
		yield return www;

		long milliseconds;
		if (string.IsNullOrEmpty(www.error) && long.TryParse(www.text.Trim(), out milliseconds))
		{
			callback(milliseconds / 1000);
		}
		else
		{
			Debug.LogWarningFormat("server time: {0}", www.error);
		}
	}
}
