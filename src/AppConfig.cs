using UnityEngine;

public static class AppConfig
{
	/// <summary>
	/// World units of the 960 x 640 design at 100 pixels a unit; the width follows the screen's aspect.
	/// </summary>
	public static float screenHeight
	{
		get { return 6.4f; }
	}

	public static float screenWidth
	{
		get { return screenHeight * Screen.width / Screen.height; }
	}

	public static float contentScale
	{
		get { return screenWidth / 9.6f; }
	}

	/// <summary>
	/// The save file's name under the persistent data path; set to the signed-in open id.
	/// </summary>
	public static string recordFileName = "record";

	/// <summary>
	/// The game server's base address; every URL the scripts build starts from it.
	/// </summary>
	public static string serverUrl = "http://127.0.0.1:3017";
}
