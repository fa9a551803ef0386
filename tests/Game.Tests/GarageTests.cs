/*
 * Exercises the Garage through its UI: each test loads config, optionally edits and saves the
 * player's data, opens the scene, clicks named objects, then checks labels, dialogs, DataManager
 * and a fresh read of the save. Money starts at 300, and the purchase, shop and daily-reward sums
 * build on that. Shop and reward answers come over HTTP, so those checks poll with Until.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GarageTests : GameTest
{
	/// <summary>
	/// Parent path of the eight part panels an owned vehicle shows; the trailing slash lets part
	/// names be appended.
	/// </summary>
	const string kParts = "Canvas/BottomPanel/VehicleProducts/";

	// The Garage as the Loading scene leaves the game, after setup changes the save.
	void OpenGarage(Action<DataManager> setup = null)
	{
		// Config loads before setup runs, as the Loading scene would have done, and the edited
		// data is saved before Open so the Garage starts from it.
		LoadConfig();
		if (setup != null)
		{
			setup(DataManager.GetInstance());
			DataManager.GetInstance().Save();
		}
		Open("Garage");
		Host.Frame();
	}

	static Text TextAt(string path) { return GameObject.Find(path).GetComponent<Text>(); }
	/// <summary>
	/// Shown needs the object to be found and active in the hierarchy, so a hidden parent makes it
	/// false.
	/// </summary>
	static bool Shown(string path) { GameObject o = GameObject.Find(path); return o != null && o.activeInHierarchy; }

	static T Dialog<T>() where T : Component { return UnityEngine.Object.FindObjectOfType<T>(); }

	static string MessageText()
	{
		MessageBoxController box = Dialog<MessageBoxController>();
		return box == null ? null : box.content;
	}

	/// <summary>
	/// Searches only under the given dialog, so buttons sharing a path in two open dialogs are told
	/// apart, then runs one frame like Click.
	/// </summary>
	static void ClickIn(Component dialog, string path)
	{
		Host.Click(dialog.transform.Find(path).gameObject);
		Host.Frame();
	}

	static string VehicleText(int id) { return Config.ConfigManager.GetInstance().VehicleText.Query(id).Text; }

	void Right()
	{
		Click("Canvas/RightButton");
		// Ten frames let the shown vehicle change before the next check or click.
		Host.Frames(10);
	}

	// A reload of the save file, as the next start reads it.
	StorageData Saved()
	{
		// Reads the file back instead of the in-memory data, so an assert on it proves the change
		// was saved.
		return DataManager.GetInstance().Load();
	}

	/// <summary>
	/// The first vehicle is owned, so there is no left arrow, its part panels show, and the Engine
	/// panel prices its next level at 300 with one filled and one empty level cell.
	/// </summary>
	[Fact]
	public void ArrowsBrowseVehiclesWithBoardStarsAndPartPanels()
	{
		OpenGarage();
		Assert.False(Shown("Canvas/LeftButton"));
		Assert.True(Shown("Canvas/RightButton"));
		Assert.Equal(VehicleText(1), TextAt("Canvas/RankText").text);
		Assert.True(Shown("Canvas/Stars/Star5"));
		Assert.False(Shown("Canvas/Stars/Star4"));
		Assert.Equal("star2", GameObject.Find("Canvas/Stars/Star5").GetComponent<Image>().sprite.name);
		Assert.Equal(8, GameObject.Find(kParts.TrimEnd('/')).transform.childCount);
		foreach (string part in new[] { "Engine", "Transmission", "Boost", "Gun", "FuelTank", "Weight", "Armor", "Wheels" })
			Assert.True(Shown(kParts + part + "/Background"), part);
		Assert.Equal("300", TextAt(kParts + "Engine/Background/Money/Text").text);
		Image[] cells = GameObject.Find(kParts + "Engine/Background/Progress").GetComponentsInChildren<Image>();
		Assert.Equal(new[] { "level_fill", "level_empty" }, cells.Select(c => c.sprite.name));
		Assert.Equal("Engine", GameObject.Find(kParts + "Engine/Background/Icon").GetComponent<Image>().sprite.name);

		// The second vehicle is locked: the Unlock panel replaces the part panels and a Lock clone
		// sits on the single model under VehiclesShow.
		Right();
		Assert.True(Shown("Canvas/LeftButton"));
		Assert.Equal(VehicleText(2), TextAt("Canvas/RankText").text);
		Assert.True(Shown("Canvas/Stars/Star5"));
		Assert.Equal("star", GameObject.Find("Canvas/Stars/Star5").GetComponent<Image>().sprite.name);
		Assert.True(Shown("Canvas/BottomPanel/Unlock"));
		Assert.False(Shown(kParts + "Engine"));
		Transform show = GameObject.Find("Main Camera/VehiclesShow").transform;
		Assert.Equal(1, show.childCount);
		Assert.NotNull(show.GetChild(0).GetChild(0).Find("Lock(Clone)"));

		// Eight more presses go from vehicle 2 to vehicle 10, where the right arrow is hidden.
		for (int i = 2; i < 10; i++)
			Right();
		Assert.False(Shown("Canvas/RightButton"));
		Assert.Equal(VehicleText(10), TextAt("Canvas/RankText").text);
		Assert.True(Shown("Canvas/Stars/Star1"));
	}

	[Fact]
	public void BuyingAPartRaisesItsLevelTakesTheMoneyAndSaves()
	{
		OpenGarage();
		Click(kParts + "Engine/Background");
		BuyAccessoriesDialogController dialog = Dialog<BuyAccessoriesDialogController>();
		Assert.Equal(VehicleText(21), dialog.transform.Find("Background/Title").GetComponent<Text>().text);
		Assert.Equal(VehicleText(31), dialog.transform.Find("Background/Content/Desc").GetComponent<Text>().text);
		Assert.Equal("300", dialog.transform.Find("Background/PriceBackground/Money/Text").GetComponent<Text>().text);

		// Buying with 300 in hand at a price of 300 leaves 0 and raises the Engine from level 1 to
		// 2. That is its top level, so the price line switches to text 32 and the Max marker
		// appears.
		ClickIn(dialog, "Background/Buy");
		Assert.Equal(0, DataManager.GetInstance().user.money);
		Assert.Equal("0", TextAt("Canvas/NavigatorPanel/Panel/Money/Text").text);
		Assert.Equal(Localization.GetInstance().GetText(32), dialog.transform.Find("Background/PriceBackground/Money/Text").GetComponent<Text>().text);
		Assert.True(Shown(kParts + "Engine/Background/Max"));
		Assert.Equal(Localization.GetInstance().GetText(63), MessageText());
		Assert.Equal(0, Saved().money);
		Assert.Equal(2, Saved().vehicles[1][GameDefine.AccesoriesType.Engine]);
	}

	[Fact]
	public void PartAtTheTopSaysSoAndShortOfMoneyOffersTheShop()
	{
		// The Engine is raised once to its top and money is zeroed. The Engine dialog then reports
		// the top level (text 84), and the Transmission dialog, still at level 1, reports the
		// shortfall (text 57).
		OpenGarage(data => { data.user.money = 0; data.garage.GetVehicle(1).AddAccessoriesLevel(GameDefine.AccesoriesType.Engine); });
		Click(kParts + "Engine/Background");
		BuyAccessoriesDialogController dialog = Dialog<BuyAccessoriesDialogController>();
		ClickIn(dialog, "Background/Buy");
		Assert.Equal(Localization.GetInstance().GetText(84), MessageText());
		ClickIn(Dialog<MessageBoxController>(), "Background/Yes");
		ClickIn(dialog, "Background/Close");
		// Close removes the dialog over time, so half a second runs before checking that it is
		// gone.
		Host.Run(0.5f);
		Assert.Null(Dialog<BuyAccessoriesDialogController>());

		Click(kParts + "Transmission/Background");
		ClickIn(Dialog<BuyAccessoriesDialogController>(), "Background/Buy");
		Assert.Equal(Localization.GetInstance().GetText(57), MessageText());
		Assert.Equal(1, DataManager.GetInstance().garage.GetVehicle(1).GetAccessoriesLevel(GameDefine.AccesoriesType.Transmission));
		ClickIn(Dialog<MessageBoxController>(), "Background/Yes");
		Assert.NotNull(Dialog<ShopDialogController>());
	}

	[Fact]
	public void BuyingALockedVehicleOwnsItAtLevelOne()
	{
		OpenGarage(data => data.user.money = 5000);
		Right();
		Click("Canvas/BottomPanel/Unlock/Buy");
		// The confirmation carries the price 2000; with 5000 set up, confirming leaves 3000 and
		// the vehicle starts with its Engine at level 1.
		Assert.Equal(string.Format(Localization.GetInstance().GetText(59), 2000), MessageText());
		ClickIn(Dialog<MessageBoxController>(), "Background/Yes");

		Assert.Equal(3000, Saved().money);
		Assert.Equal(1, Saved().vehicles[2][GameDefine.AccesoriesType.Engine]);
		Assert.Equal("3000", TextAt("Canvas/NavigatorPanel/Panel/Money/Text").text);
		Assert.False(Shown("Canvas/BottomPanel/Unlock"));
		Assert.True(Shown(kParts + "Engine"));
		Transform show = GameObject.Find("Main Camera/VehiclesShow").transform;
		Host.Frame();
		Assert.Equal(1, show.childCount);
		Assert.Null(show.GetChild(0).GetChild(0).Find("Lock(Clone)"));
	}

	[Fact]
	public void BuyingAVehicleShortOfMoneyOffersTheShop()
	{
		OpenGarage();
		Right();
		Click("Canvas/BottomPanel/Unlock/Buy");
		// With the default 300 the 2000 price cannot be met. After confirming, text 57 appears,
		// the vehicle stays locked and the saved money stays 300.
		ClickIn(Dialog<MessageBoxController>(), "Background/Yes");
		Assert.Equal(Localization.GetInstance().GetText(57), MessageText());
		Assert.True(DataManager.GetInstance().garage.IsLockVehicle(2));
		Assert.Equal(300, Saved().money);
		ClickIn(Dialog<MessageBoxController>(), "Background/Yes");
		Assert.NotNull(Dialog<ShopDialogController>());
	}

	[Fact]
	public void DemoStartsTheStageWithTheLockedVehicle()
	{
		OpenGarage();
		Right();
		Click("Canvas/BottomPanel/Unlock/Demo");
		// Demo loads stage scene 10001 with vehicle 2 selected but still locked, and the save's
		// times field reads 8 afterwards.
		Host.Frame();
		Assert.Equal("10001", ActiveScene);
		Assert.Equal(2, DataManager.GetInstance().garage.selectedVehicleId);
		Assert.True(DataManager.GetInstance().garage.IsLockVehicle(2));
		Assert.Equal(8, Saved().times);
		Assert.True(GameObject.Find("Vehicle2(Clone)") != null);
	}

	[Fact]
	public void GoStartsTheCurrentStageWithTheShownVehicle()
	{
		OpenGarage(data => data.copy.copyId = 10002);
		Click("Canvas/NavigatorPanel/Go");
		Host.Frame();
		Assert.Equal("10002", ActiveScene);
		Assert.Equal(1, Saved().vehicleId);
		Assert.Equal(8, Saved().times);
	}

	[Fact]
	public void GoRefusesALockedVehicleAndAFinishedStoryAndRunsEndlessRoad()
	{
		OpenGarage();
		Right();
		Click("Canvas/NavigatorPanel/Go");
		Assert.Equal(Localization.GetInstance().GetText(58), MessageText());
		Assert.Equal("Garage", ActiveScene);

		// The last city cleared on easy: the story starts again on hard.
		OpenGarage(data => data.copy.copyId = 100001);
		Assert.Equal(10001, Saved().copyId);
		Assert.Equal(2, Saved().hardLv);

		OpenGarage(data => data.copy.copyId = 100001);
		Click("Canvas/NavigatorPanel/Go");
		Assert.Equal(Localization.GetInstance().GetText(93), MessageText());

		// With pattern 0, Go loads road scene 1000002, which GameTest builds from Road.json
		// because the name starts with a digit.
		OpenGarage(data => data.user.pattern = 0);
		Click("Canvas/NavigatorPanel/Go");
		Host.Frame();
		Assert.Equal("1000002", ActiveScene);
	}

	/// <summary>
	/// Signs in by calling loginQQPlatform on the current activity through AndroidJavaClass, the
	/// state the shop tests start from.
	/// </summary>
	static void SignInQQ()
	{
		using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			player.GetStatic<AndroidJavaObject>("currentActivity").Call("loginQQPlatform");
	}

	[Fact]
	public void ShopShowsFiveProductsAndAPaidPurchaseRollsTheMoneyUp()
	{
		SignInQQ();
		// Both the device side and the server report payment here; the constructor resets both
		// flags to false for other tests.
		AndroidActivity.paid = true;
		Server.Paid = true;
		OpenGarage();
		Click("Canvas/NavigatorPanel/Panel/Shop");
		ShopProductItemController[] items = Dialog<ShopDialogController>().GetComponentsInChildren<ShopProductItemController>();
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, items.Select(i => i.productId));
		// items[1] is product 2: it adds 3500, so 300 becomes 3800 once the payment round trip
		// completes, which Until waits for.
		Assert.Equal("+3500", items[1].transform.Find("TitleText").GetComponent<Text>().text);
		Assert.Equal(string.Format(Localization.GetInstance().GetText(20), 3), items[1].transform.Find("Price").GetComponent<Text>().text);
		Assert.Equal(Localization.GetInstance().GetShopText(2), items[1].transform.Find("Desc").GetComponent<Text>().text);

		Host.Click(items[1].gameObject);
		Assert.True(Until(() => TextAt("Canvas/NavigatorPanel/Panel/Money/Text").text == "3800"));
		Assert.Equal(3800, Saved().money);
		Assert.Contains(AndroidActivity.calls, c => c.StartsWith("pay("));
		Assert.False(GameObject.Find("[Pay]").transform.Find("PayPanel").gameObject.activeSelf);
	}

	[Fact]
	public void UnpaidPurchaseAddsNothingAndAGuestIsAskedToSignIn()
	{
		SignInQQ();
		OpenGarage();
		Click("Canvas/NavigatorPanel/Panel/Shop");
		Host.Click(Dialog<ShopDialogController>().GetComponentInChildren<ShopProductItemController>().gameObject);
		// With the paid flags left false, pay is still called and the pay panel closes, but money
		// stays at 300.
		Assert.True(Until(() => AndroidActivity.calls.Any(c => c.StartsWith("pay(")) && !GameObject.Find("[Pay]").transform.Find("PayPanel").gameObject.activeSelf));
		Host.Frames(3);
		Assert.Equal(300, DataManager.GetInstance().user.money);

		AndroidActivity.calls.Clear();
		using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			player.GetStatic<AndroidJavaObject>("currentActivity").Call("loginout");
		Host.Click(Dialog<ShopDialogController>().GetComponentInChildren<ShopProductItemController>().gameObject);
		Assert.True(Until(() => MessageText() != null));
		Host.Frame();
		Assert.Equal(Localization.GetInstance().GetText(91), MessageText());
		Assert.DoesNotContain(AndroidActivity.calls, c => c.StartsWith("pay("));
		ClickIn(Dialog<MessageBoxController>(), "Background/Yes");
		Host.Frame();
		Assert.Equal("LoginForTencent", ActiveScene);
	}

	SignController[] OpenSignDialog()
	{
		Click("Canvas/SignButton");
		// The seven entries do not exist right after the click, so Until runs frames until they
		// do.
		Assert.True(Until(() => Dialog<SignDialogController>().GetComponentsInChildren<SignController>().Length == 7));
		Host.Frame();
		return Dialog<SignDialogController>().GetComponentsInChildren<SignController>();
	}

	static bool Claimable(SignController sign)
	{
		Button button = sign.transform.Find("Button").GetComponent<Button>();
		return button.gameObject.activeSelf && button.interactable;
	}

	[Fact]
	public void DailySignInClaimsTodaysReward()
	{
		OpenGarage();
		SignController[] signs = OpenSignDialog();
		Assert.Equal(Localization.GetInstance().GetShopText(6), signs[0].transform.Find("Day").GetComponent<Text>().text);
		Assert.Equal("+600", signs[6].transform.Find("Money").GetComponent<Text>().text);
		Assert.True(Claimable(signs[0]));
		Assert.DoesNotContain(signs.Skip(1), Claimable);

		// Claiming day one adds 100 (300 to 400), moves signId to 2 and stores signTime within a
		// minute of now in Unix seconds.
		Host.Click(signs[0].transform.Find("Button").gameObject);
		Host.Frames(2);
		Assert.True(signs[0].transform.Find("ok").gameObject.activeSelf);
		Assert.Equal("400", TextAt("Canvas/NavigatorPanel/Panel/Money/Text").text);
		StorageData saved = Saved();
		Assert.Equal(400, saved.money);
		Assert.Equal(2, saved.signId);
		Assert.True(Math.Abs(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - saved.signTime) < 60);
	}

	[Fact]
	public void SignInMovesOnNextDayAndStartsAgainAfterAMissedDay()
	{
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		// signId 3 with the last claim one day (86400 s) ago: the second entry shows as done, and
		// the third is claimable and adds 200 (300 to 500).
		OpenGarage(data => { data.user.signId = 3; data.user.signTime = now - 86400; });
		SignController[] signs = OpenSignDialog();
		Assert.True(signs[1].transform.Find("ok").gameObject.activeSelf);
		Assert.True(Claimable(signs[2]));
		Assert.False(Claimable(signs[3]));
		Host.Click(signs[2].transform.Find("Button").gameObject);
		Host.Frame();
		Assert.Equal(500, Saved().money);

		// A last claim three days ago makes opening the dialog reset signId to 1, so the first
		// entry is claimable again and the second shows no mark.
		OpenGarage(data => { data.user.signId = 4; data.user.signTime = now - 3 * 86400; });
		signs = OpenSignDialog();
		Assert.Equal(1, Saved().signId);
		Assert.True(Claimable(signs[0]));
		Assert.False(signs[1].transform.Find("ok").gameObject.activeSelf);
	}

	[Fact]
	public void RankButtonShowsAndHidesTheBoard()
	{
		OpenGarage();
		Assert.False(Shown("Canvas/Board"));
		// Each press toggles the board and swaps the button sprite: 22 while shown, 11 while
		// hidden.
		Click("Canvas/RankButton");
		Assert.True(Shown("Canvas/Board"));
		Assert.Equal(string.Format(VehicleText(11), 100), TextAt("Canvas/Board/Gold").text);
		Assert.Equal("22", GameObject.Find("Canvas/RankButton").GetComponent<Image>().sprite.name);
		Click("Canvas/RankButton");
		Assert.False(Shown("Canvas/Board"));
		Assert.Equal("11", GameObject.Find("Canvas/RankButton").GetComponent<Image>().sprite.name);
	}
}
