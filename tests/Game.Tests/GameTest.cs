// Test host: each test starts the game as a fresh process would, with its own save folder, and builds each scene's
// fixture (Scenes/<name>.json, a road scene from Scenes/Road.json) as the scene loads.
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected static readonly GameServer.Server Server = StartServer();
	protected readonly string m_dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	static GameServer.Server StartServer()
	{
		GameServer.Server server = new GameServer.Server();
		AppConfig.serverUrl = server.Start();
		return server;
	}

	protected GameTest()
	{
		Directory.CreateDirectory(m_dataPath);
		Restart();
		AndroidActivity.calls.Clear();
		AndroidActivity.paid = false;
		Server.Paid = false;
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	public void Dispose()
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
		Host.Reset();
		Directory.Delete(m_dataPath, true);
	}

	// A new process on the same machine: the engine and the game's singletons start again, the save folder stays.
	protected void Restart()
	{
		Host.Reset();
		Host.SetPersistentDataPath(m_dataPath);
		foreach (Type type in new[] { typeof(DataManager), typeof(Localization), typeof(Config.ConfigManager), typeof(TencentAdForAndroid) })
			type.GetField("s_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		IEnumerator init = AssetLoader.Initialize();
		while (init.MoveNext()) { }
		AppConfig.recordFileName = "record";
		foreach (string axis in new[] { "Direction", "Accelerate", "Boost" })
			CrossPlatformInputManager.SetAxis(axis, 0);
	}

	// Builds the active scene's fixture, as Unity opens the first scene.
	protected void Open(string scene)
	{
		SceneManager.LoadScene(scene);
		Host.Frame();
	}

	void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		string file = Path.Combine(AppContext.BaseDirectory, "Scenes", (char.IsDigit(scene.name[0]) ? "Road" : scene.name) + ".json");
		if (File.Exists(file))
			Host.BuildScene(File.ReadAllText(file));
	}

	// The game's config and save, loaded as the Loading scene leaves them.
	protected static void LoadConfig()
	{
		Config.ConfigManager.GetInstance().localized = Localization.GetInstance().localizationCode;
		Config.ConfigManager.GetInstance().Load();
	}

	// Frames until the condition holds, for answers that come over HTTP.
	protected static bool Until(Func<bool> done)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!done() && watch.ElapsedMilliseconds < 5000)
		{
			Host.Frame();
			Thread.Sleep(1);
		}
		return done();
	}

	protected static string ActiveScene { get { return SceneManager.GetActiveScene().name; } }

	protected static void Click(string path)
	{
		GameObject target = GameObject.Find(path);
		Assert.True(target != null, path + " not found");
		Host.Click(target);
		Host.Frame();
	}
}
