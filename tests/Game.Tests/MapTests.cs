/*
 * Covers the Map scene and the dialogs reached from it. Each test saves a day, difficulty and
 * copyId with 900 money, opens Map, then clicks through the system dialog or loads a dialog prefab
 * onto the Canvas directly. Settings changed in one dialog are checked in the others, in
 * SoundManager's AudioSource and in DataManager. They are also checked after Restart, which keeps
 * the save folder. Dialogs that close over time get a timed run before their removal is checked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests : GameTest
{
	/// <summary>
	/// Button parent inside the system dialog clone that the Menu button opens.
	/// </summary>
	const string kSystem = "Canvas/SystemDialogForTecent(Clone)/Background/";

	/// <summary>
	/// Label reads the first Text under the object, so it works on buttons whose caption is a
	/// child.
	/// </summary>
	static string Label(string path) { return GameObject.Find(path).GetComponentInChildren<Text>().text; }
	static bool Exists(string path) { return GameObject.Find(path) != null; }

	// A player's progress, saved, then the Map as the game opens it.
	void OpenMap(int day, int hardLv, int copyId)
	{
		// Money is fixed at 900 so a later story restart can be shown to keep it.
		LoadConfig();
		DataManager data = DataManager.GetInstance();
		data.user.day = day;
		data.user.hardLv = hardLv;
		data.copy.copyId = copyId;
		data.user.money = 900;
		data.Save();
		Open("Map");
		Host.Frame();
	}

	static GameObject OpenDialog(string prefab)
	{
		// Loaded straight from the UI prefabs and parented to the Canvas, so paths under
		// "Canvas/...(Clone)" find it; one frame runs before it is used.
		GameObject dialog = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, prefab);
		dialog.transform.SetParent(GameObject.Find("Canvas").transform);
		Host.Frame();
		return dialog;
	}

	[Fact]
	public void MapShowsDayLevelAndRouteAndLeadsToGarageAndMenu()
	{
		// Day 3, difficulty 2 and copy 20002: the fifth route point is active with its Image off,
		// the sixth is hidden, and the line is filled to a quarter.
		OpenMap(3, 2, 20002);
		Assert.Equal("第3天", Label("Canvas/Day"));
		Assert.Equal("关卡等级:普通", Label("Canvas/Lv"));
		Transform points = GameObject.Find("Canvas/Route/Point1").transform;
		Assert.True(points.GetChild(4).gameObject.activeSelf);
		Assert.False(points.GetChild(4).GetComponent<Image>().enabled);
		Assert.False(points.GetChild(5).gameObject.activeSelf);
		Assert.Equal(points.GetChild(4).localPosition, points.FindChild("Point2").localPosition);
		Assert.Equal(0.25f, GameObject.Find("Canvas/Route/Line").GetComponent<Image>().fillAmount);
		Assert.Equal("MudFace", SoundManager.GetInstance().GetComponent<AudioSource>().clip.name);

		Click("Canvas/Menu");
		Assert.True(Exists(kSystem + "Resume"));
		Click("Canvas/Garage");
		Assert.Equal("Garage", ActiveScene);
	}

	[Fact]
	public void RouteTurnsAtTheEleventhStageAndGoesOnToTheSecondLine()
	{
		// Copy 40002 on difficulty 3: the Point2 nested under Point2 is turned 180 degrees about
		// y, and the line is filled to 0.55.
		OpenMap(1, 3, 40002);
		Assert.Equal("关卡等级:困难", Label("Canvas/Lv"));
		Assert.Equal(180f, GameObject.Find("Canvas/Route/Point1/Point2/Point2").transform.rotation.eulerAngles.y, 1);
		Assert.Equal(0.55f, GameObject.Find("Canvas/Route/Line").GetComponent<Image>().fillAmount);

		// The copyId is changed only in memory and Map is opened again. The first line then reads
		// 0.83, the second 0.84, and the 26th point is active.
		DataManager.GetInstance().copy.copyId = 90003;
		Open("Map");
		Host.Frame();
		Assert.Equal(0.83f, GameObject.Find("Canvas/Route/Line").GetComponent<Image>().fillAmount);
		Assert.Equal(0.84f, GameObject.Find("Canvas/Route/Line2").GetComponent<Image>().fillAmount);
		Assert.True(GameObject.Find("Canvas/Route/Point1").transform.GetChild(25).gameObject.activeSelf);
	}

	[Fact]
	public void SystemDialogRestartResetsTheSaveAfterConfirmAndReopensTheMap()
	{
		OpenMap(6, 2, 30002);
		// Vehicle 2 is added after the save. The reset save still holds it, while day, copyId and
		// difficulty go back to 1, 10001 and 1, and money stays 900.
		DataManager.GetInstance().garage.AddNewVehicle(2);
		Click("Canvas/Menu");
		Click(kSystem + "Restart");
		Click("Canvas/MessageBox(Clone)/Background/Yes");
		Host.Frame();
		Assert.Equal("Map", ActiveScene);
		Assert.Equal("第1天", Label("Canvas/Day"));
		StorageData saved = DataManager.GetInstance().Load();
		Assert.Equal(new[] { 1, 10001, 1, 900 }, new[] { saved.day, saved.copyId, saved.hardLv, (int)saved.money });
		Assert.True(saved.vehicles.ContainsKey(2));
	}

	[Fact]
	public void SystemDialogResumesShowsContactOpensItsDialogsAndSignsOut()
	{
		OpenMap(1, 1, 10001);
		Click("Canvas/Menu");
		Click(kSystem + "Contact");
		// Esc on the contact panel removes it; Sound, Mode and Language each then open their own
		// dialog over the system dialog.
		Click("Canvas/Thank(Clone)/Esc");
		Assert.False(Exists("Canvas/Thank(Clone)"));
		foreach (string[] pair in new[] { new[] { "Sound", "SoundOnOffDialog" }, new[] { "Mode", "ModelSelectDialog" }, new[] { "Language", "LocalizationDialog" } })
		{
			Click(kSystem + pair[0]);
			Assert.True(Exists("Canvas/" + pair[1] + "(Clone)/Background"), pair[1]);
		}
		Click(kSystem + "Resume");
		// Resume removes the system dialog over time, hence 0.4 seconds before the check.
		Host.Run(0.4f);
		Assert.False(Exists("Canvas/SystemDialogForTecent(Clone)"));

		Click("Canvas/Menu");
		Click(kSystem + "Exit");
		Assert.Contains("loginout", AndroidActivity.calls);
		Assert.Equal("LoginForTencent", ActiveScene);
	}

	[Fact]
	public void SoundDialogTogglesMusicAndSoundAndKeepsThem()
	{
		OpenMap(1, 1, 10001);
		Click("Canvas/Menu");
		Click(kSystem + "Sound");
		const string kDialog = "Canvas/SoundOnOffDialog(Clone)/Background/";
		Assert.Equal("音乐：开", Label(kDialog + "Music"));
		Click(kDialog + "Music");
		Click(kDialog + "Sound");
		Assert.Equal("音乐：关", Label(kDialog + "Music"));
		Assert.Equal("音效：关", Label(kDialog + "Sound"));
		Assert.True(SoundManager.GetInstance().GetComponent<AudioSource>().mute);

		// After a restart on the same save folder the map opens muted and effects stay off;
		// turning music back on unmutes.
		Restart();
		OpenMap(1, 1, 10001);
		Assert.True(SoundManager.GetInstance().GetComponent<AudioSource>().mute);
		Click("Canvas/Menu");
		Click(kSystem + "Sound");
		Assert.Equal("音效：关", Label(kDialog + "Sound"));
		Click(kDialog + "Music");
		Assert.False(SoundManager.GetInstance().GetComponent<AudioSource>().mute);
	}

	[Fact]
	public void PauseMenuShowsAndTogglesTheSameSettings()
	{
		OpenMap(1, 1, 10001);
		Click("Canvas/Menu");
		Click(kSystem + "Sound");
		Click("Canvas/SoundOnOffDialog(Clone)/Background/Music");
		// The pause menu, opened straight from its prefab, reads the music setting changed in the
		// sound dialog and can switch it back.
		OpenDialog("MenuDialog");
		Assert.Equal("音乐：关", Label("Canvas/MenuDialog(Clone)/Background/Music"));
		Assert.Equal("音效：开", Label("Canvas/MenuDialog(Clone)/Background/Sound"));
		Click("Canvas/MenuDialog(Clone)/Background/Music");
		Assert.Equal("音乐：开", Label("Canvas/MenuDialog(Clone)/Background/Music"));
		Assert.False(SoundManager.GetInstance().GetComponent<AudioSource>().mute);
	}

	[Fact]
	public void ModeDialogSwitchesBetweenStoryAndEndless()
	{
		OpenMap(1, 1, 10001);
		Click("Canvas/Menu");
		Click(kSystem + "Mode");
		const string kDialog = "Canvas/ModelSelectDialog(Clone)/Background/";
		// Story is disabled while story mode (pattern 1) is current; choosing Endless sets pattern
		// 0 and enables Story.
		Assert.False(GameObject.Find(kDialog + "Story").GetComponent<Button>().interactable);
		Click(kDialog + "Endless");
		Assert.Equal(0, DataManager.GetInstance().user.pattern);
		Assert.True(GameObject.Find(kDialog + "Story").GetComponent<Button>().interactable);
		Click(kDialog + "Quit");
		Host.Run(0.4f);
		Assert.False(Exists("Canvas/ModelSelectDialog(Clone)"));

		// The system dialog is still open under the closed mode dialog, so Mode is clicked again
		// directly; Endless is now disabled.
		Click(kSystem + "Mode");
		Assert.False(GameObject.Find(kDialog + "Endless").GetComponent<Button>().interactable);
		Click(kDialog + "Story");
		Assert.Equal(1, DataManager.GetInstance().user.pattern);
	}

	[Fact]
	public void EnglishChosenReloadsTheTextsAndIsKeptForTheNextStart()
	{
		OpenMap(2, 1, 10001);
		Click("Canvas/Menu");
		Click(kSystem + "Language");
		Click("Canvas/LocalizationDialog(Clone)/Background/English");
		// Choosing a language first asks for confirmation; Yes reloads the texts, so the day label
		// reads in English at once.
		Assert.Equal("切换语言吗？", Label("Canvas/MessageBox(Clone)/Background/Content"));
		Click("Canvas/MessageBox(Clone)/Background/Yes");
		Host.Frame();
		Assert.Equal("Day 2", Label("Canvas/Day"));

		Restart();
		// After a restart, two seconds in Loading read the saved language back, so text 14 comes
		// in English.
		Open("Loading");
		Host.Run(2f);
		Assert.Equal("Music: {0}", Localization.GetInstance().GetText(14));
	}

	[Fact]
	public void LanguageRefusedKeepsTheTexts()
	{
		OpenMap(2, 1, 10001);
		Click("Canvas/Menu");
		Click(kSystem + "Language");
		Click("Canvas/LocalizationDialog(Clone)/Background/English");
		// No keeps the loaded language, so text 18 is unchanged after the dialog closes.
		Click("Canvas/MessageBox(Clone)/Background/No");
		Click("Canvas/LocalizationDialog(Clone)/Background/Quit");
		Host.Run(0.4f);
		Assert.False(Exists("Canvas/LocalizationDialog(Clone)"));
		Assert.Equal("第{0}天", Localization.GetInstance().GetText(18));
	}

	[Fact]
	public void SettingsDialogTogglesSoundOpensLanguageAndResumes()
	{
		OpenMap(1, 1, 10001);
		SystemSetDialogController dialog = OpenDialog("SystemSetDialog").GetComponent<SystemSetDialogController>();
		List<SystemSetDialogController.SystemSetType> events = new List<SystemSetDialogController.SystemSetType>();
		// The recorded events show that Music, Sound and Language act inside the dialog without
		// raising onMenuClick; only Resume raises it.
		dialog.onMenuClick.AddListener(events.Add);
		const string kDialog = "Canvas/SystemSetDialog(Clone)/Background/";
		Assert.Equal("音乐：开", Label(kDialog + "Music"));
		Click(kDialog + "Music");
		Click(kDialog + "Sound");
		Assert.Equal("音乐：关", Label(kDialog + "Music"));
		Assert.Equal("音效：关", Label(kDialog + "Sound"));
		Assert.False(SoundManager.GetInstance().enaledSoundEffect);
		Click(kDialog + "Language");
		Assert.True(Exists("Canvas/LocalizationDialog(Clone)/Background/English"));
		Click(kDialog + "Resume");
		Host.Run(0.4f);
		Assert.Equal(new[] { SystemSetDialogController.SystemSetType.Resume }, events);
		Assert.False(Exists("Canvas/SystemSetDialog(Clone)"));
	}

	[Fact]
	public void SettingsDialogRestartsOnlyWhenConfirmed()
	{
		OpenMap(5, 1, 20001);
		OpenDialog("SystemSetDialog");
		Click("Canvas/SystemSetDialog(Clone)/Background/Restart");
		// No leaves day 5 as it is; Yes resets to day 1 and saves copyId 10001.
		Click("Canvas/MessageBox(Clone)/Background/No");
		Assert.Equal(5, DataManager.GetInstance().user.day);
		Click("Canvas/SystemSetDialog(Clone)/Background/Restart");
		Click("Canvas/MessageBox(Clone)/Background/Yes");
		Host.Frame();
		Assert.Equal("第1天", Label("Canvas/Day"));
		Assert.Equal(10001, DataManager.GetInstance().Load().copyId);
	}

	[Fact]
	public void GameModeDialogRaisesQuitAndStoryAndKeepsFreeDisabled()
	{
		OpenMap(1, 1, 10001);
		List<GameModeDialogController.ButtonType> events = new List<GameModeDialogController.ButtonType>();
		OpenDialog("GameModeDialog").GetComponent<GameModeDialogController>().OnClick.AddListener(events.Add);
		// Free is disabled and raises nothing; Story raises an event and closes the dialog, so a
		// second instance is loaded for Quit.
		Click("Canvas/GameModeDialog(Clone)/Background/Free");
		Click("Canvas/GameModeDialog(Clone)/Background/Story");
		Host.Run(0.4f);
		Assert.False(Exists("Canvas/GameModeDialog(Clone)"));
		OpenDialog("GameModeDialog").GetComponent<GameModeDialogController>().OnClick.AddListener(events.Add);
		Click("Canvas/GameModeDialog(Clone)/Background/Quit");
		Assert.Equal(new[] { GameModeDialogController.ButtonType.Story, GameModeDialogController.ButtonType.Quit }, events);
	}
}
