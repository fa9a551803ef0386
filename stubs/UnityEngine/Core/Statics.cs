// Stand-in for Unity's static services: Time, Application, Screen, SystemInfo, QualitySettings, Debug, PlayerPrefs, LayerMask.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		internal static double s_realtime;
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup { get { return (float)s_realtime; } }
		public static int frameCount { get; internal set; }

		internal static void Reset()
		{
			s_realtime = 0;
			time = deltaTime = 0f;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
			frameCount = 0;
		}
	}

	public static class Application
	{
		static string s_persistentDataPath;
		public static string persistentDataPath
		{
			get
			{
				if (s_persistentDataPath == null) SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "UnityStandInData"));
				return s_persistentDataPath;
			}
		}
		internal static void SetPersistentDataPath(string path)
		{
			Directory.CreateDirectory(path);
			s_persistentDataPath = path;
		}
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		/// <summary>
		/// Always "1.0" in this stub, where Unity returns the version set in the project's player
		/// settings.
		/// </summary>
		public static string version { get { return "1.0"; } }
		public static int targetFrameRate { get; set; } = -1;
		public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 960 by 640, unlike Unity, which reports the real screen or window size.
		/// </summary>
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
	}

	// Kept as "type:value" strings in a JSON file under persistentDataPath; Save writes it.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_prefs;
		static bool s_dirty;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (s_prefs == null)
				{
					s_prefs = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				}
				return s_prefs;
			}
		}

		static void Set(string key, string value) { Prefs[key] = value; s_dirty = true; }
		static string Get(string key, string type)
		{
			string v;
			return Prefs.TryGetValue(key, out v) && v.StartsWith(type) ? v.Substring(type.Length) : null;
		}

		public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }

		public static void Save()
		{
			if (s_prefs == null) return;
			File.WriteAllText(FilePath, JsonSerializer.Serialize(s_prefs));
			s_dirty = false;
		}

		// The host's restart: unsaved changes are written as Unity does on quit, then the cache is dropped.
		internal static void Unload()
		{
			if (s_dirty) Save();
			s_prefs = null;
		}
	}

	public struct LayerMask
	{
		static List<string> s_names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		// Built-in layers keep Unity's numbers; the game's own layers get 8, 9, ... in order of first use.
		public static int NameToLayer(string layerName)
		{
			int i = s_names.IndexOf(layerName);
			// An unknown or empty name is added here as a new layer, where Unity returns -1 for a
			// layer that is not defined.
			if (i >= 0 && layerName != "") return i;
			s_names.Add(layerName);
			return s_names.Count - 1;
		}
	}
}
