// The start: does the engine's part for the game's first scenes and plays them as a person would.
// It runs the stand-in game server on loopback, builds each scene's root objects from Scenes/<name>.json (a road
// scene from Scenes/Road.json) as the scene loads, signs in as a guest and picks story mode. A new player lands in
// road 1000001, where it touches what the tutorial's guide asks for (its panel, Backward, Forward, Accelerate),
// prints the guide's text after each touch, and stops once the guide hides.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	public static int Main()
	{
		using (GameServer.Server server = new GameServer.Server())
		{
			AppConfig.serverUrl = server.Start();
			SceneManager.sceneLoaded += (scene, mode) => Open(scene.name);
			Open(SceneManager.GetActiveScene().name);

			Host.Run(2.5f);
			Show();
			Touch("Canvas/Guest");

			Host.Run(0.2f);
			Show();
			Host.Run(2f);
			Show();
			Touch("Canvas/Story");
			Host.Frames(2);
			Console.WriteLine("Now in scene " + SceneManager.GetActiveScene().name);
			Guide();
			Touch("MobilePanel(Clone)");
			Guide();
			foreach (string button in new[] { "Backward", "Forward", "Accelerate" })
			{
				Touch("MobileDialog(Clone)/" + button);
				Guide();
			}
			return 0;
		}
	}

	static void Open(string scene)
	{
		Console.WriteLine("Scene " + scene);
		string file = Path.Combine(AppContext.BaseDirectory, "Scenes", (char.IsDigit(scene[0]) ? "Road" : scene) + ".json");
		if (File.Exists(file))
			Host.BuildScene(File.ReadAllText(file));
	}

	// What the screen shows: texts, the loading bar and the buttons on offer.
	static void Show()
	{
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
			if (text.text != null && text.text.Length > 0)
				Console.WriteLine("  " + text.name + ": " + text.text);
		foreach (Slider slider in UnityEngine.Object.FindObjectsOfType<Slider>())
			Console.WriteLine("  loading " + Mathf.RoundToInt(slider.value * 100) + "%");
		foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
			Console.WriteLine("  button " + button.name + (button.interactable ? "" : " (locked)"));
	}

	// The tutorial's guide: its text while it shows.
	static void Guide()
	{
		GameObject text = GameObject.Find("Guide(Clone)/StartText");
		Console.WriteLine(text != null ? "  guide: " + text.GetComponent<Text>().text : "  the guide is hidden");
	}

	static void Touch(string path)
	{
		Console.WriteLine("Touch " + path);
		Host.Click(GameObject.Find(path));
		Host.Frame();
	}
}
