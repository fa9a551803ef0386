using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AccountTests : GameTest
{
	/// <summary>
	/// Writes times into the user data after the config is loaded and before Garage opens, then
	/// advances one frame.
	/// </summary>
	void OpenGarage(int times = 0)
	{
		LoadConfig();
		DataManager.GetInstance().user.times = times;
		Open("Garage");
		Host.Frame();
	}

	static string MoneyText { get { return GameObject.Find("Canvas/NavigatorPanel/Panel/Money/Text").GetComponent<Text>().text; } }

	[Fact]
	public void PaySupplementAddsTheNamedProductsMoneyAndSaves()
	{
		OpenGarage();
		// The "[Pay]" target must exist when the message is delivered, because a name
		// GameObject.Find cannot resolve drops the message, so GetInstance is called before
		// sending.
		PayController.GetInstance();
		AndroidActivity.UnitySendMessage("[Pay]", "singleSupplement", "102");
		// Delivery waits for a later frame, so the money is read only after the frames have run.
		Host.Frames(60);
		Assert.Equal("3800", MoneyText);
		// Checks the reloaded save as well as the label, so the money must be both shown and
		// saved.
		Assert.Equal(3800, DataManager.GetInstance().Load().money);

		// An unknown product id must leave the saved 3800 as it was.
		AndroidActivity.UnitySendMessage("[Pay]", "singleSupplement", "999");
		Host.Frames(2);
		Assert.Equal(3800, DataManager.GetInstance().Load().money);
	}

	[Fact]
	public void AccountMessagesReturnToTheLoginScreenAndShareFinishEndsTheWait()
	{
		OpenGarage();
		MSDKForAndroid.GetInstance().ShareGame();
		// The Waiting panel must be there right after the call, before any frame; the stub answers
		// every share call with OnShareFinish on a later frame, and that must remove it.
		Assert.NotNull(GameObject.Find("Canvas").transform.Find("Waiting(Clone)"));
		Host.Frames(2);
		Assert.Null(GameObject.Find("Canvas").transform.Find("Waiting(Clone)"));

		AndroidActivity.UnitySendMessage("MSDKForAndroid", "OnGoToLoginScene", "");
		Host.Frames(2);
		Assert.Equal("LoginForTencent", ActiveScene);
		AndroidActivity.UnitySendMessage("MSDKForAndroid", "OnGoToLoginScene", "");
		Host.Frames(2);
		// Contains matches only a call made with no arguments, since calls stores "name(arg, ...)"
		// for any call that has them.
		Assert.Contains("loginDiffAccount", AndroidActivity.calls);

		OpenGarage();
		AndroidActivity.UnitySendMessage("MSDKForAndroid", "OnLoginout", "");
		Host.Frames(2);
		Assert.Equal("LoginForTencent", ActiveScene);
		// The stub's loginout deletes the session file, so a later autoLogin would answer
		// LoginFail.
		Assert.Contains("loginout", AndroidActivity.calls);
	}

	[Fact]
	public void AdsAreAskedForAtLoadingAndTheGarageGuide()
	{
		Open("Loading");
		// No frame is run, so the ad request must be made while Open("Loading") runs.
		Assert.Contains("showStartAdView", AndroidActivity.calls);

		OpenGarage(6);
		Assert.Contains("showFloatingAdView", AndroidActivity.calls);
		Assert.True(GameObject.Find("Canvas/Barrier").activeSelf);
		GuideController guide = Object.FindObjectOfType<GuideController>();
		Assert.Equal(Localization.GetInstance().GetText(67), guide.promptext);
		Assert.Equal(Localization.GetInstance().GetText(69), guide.starttext);
	}

	[Fact]
	public void SaveReloadsEverythingAndResetSaveKeepsMoneySignInModeVehiclesAndRuns()
	{
		LoadConfig();
		DataManager data = DataManager.GetInstance();
		data.user.money = 1234;
		data.user.day = 5;
		data.user.times = 9;
		data.user.vehicleId = 3;
		data.user.signId = 3;
		data.user.signTime = 99;
		data.user.pattern = 0;
		data.user.hardLv = 2;
		data.copy.copyId = 20002;
		data.copy.historyDistance = 321f;
		// Vehicle 3 is expected to come in at engine level 1, and vehicle 1 reads 2 after this one
		// upgrade.
		data.garage.AddNewVehicle(3);
		data.garage.GetVehicle(1).AddAccessoriesLevel(GameDefine.AccesoriesType.Engine);
		data.Save();

		Restart();
		LoadConfig();
		data = DataManager.GetInstance();
		// Compared as longs so that fields of different integer types fit one assertion; the order
		// is money, day, times, vehicleId, signId, signTime, pattern, hardLv, copyId.
		Assert.Equal(new long[] { 1234, 5, 9, 3, 3, 99, 0, 2, 20002 },
			new long[] { data.user.money, data.user.day, data.user.times, data.user.vehicleId, data.user.signId, data.user.signTime, data.user.pattern, data.user.hardLv, data.copy.copyId });
		Assert.Equal(321f, data.copy.historyDistance);
		Assert.Equal(1, data.garage.GetVehicle(3).GetAccessoriesLevel(GameDefine.AccesoriesType.Engine));
		Assert.Equal(2, data.garage.GetVehicle(1).GetAccessoriesLevel(GameDefine.AccesoriesType.Engine));

		data.ResetSave();
		// ResetSave must clear historyDistance in memory at once, before any reload.
		Assert.Equal(0f, data.copy.historyDistance);
		Restart();
		LoadConfig();
		data = DataManager.GetInstance();
		// After the reset, day 5 becomes 1, hardLv 2 becomes 1 and copyId 20002 becomes 10001;
		// money, times, vehicleId, signId, signTime and pattern keep their values.
		Assert.Equal(new long[] { 1234, 1, 9, 3, 3, 99, 0, 1, 10001 },
			new long[] { data.user.money, data.user.day, data.user.times, data.user.vehicleId, data.user.signId, data.user.signTime, data.user.pattern, data.user.hardLv, data.copy.copyId });
		Assert.Equal(0f, data.copy.historyDistance);
		Assert.False(data.garage.IsLockVehicle(3));
		Assert.Equal(2, data.garage.GetVehicle(1).GetAccessoriesLevel(GameDefine.AccesoriesType.Engine));
	}
}
