/*
 * Drives the boot path one scene at a time: the splash scene hands over to sign-in, a failed
 * automatic sign-in offers QQ or guest, either route reaches Loading, and Loading sends a new
 * player to the first road scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BootTests : GameTest
{
	[Fact]
	public void SplashStartsTheSdkThenOpensSignIn()
	{
		Open("HealthBulletin");
		Assert.True(GameObject.Find("MSDKForAndroid") != null);
		// The switch to sign-in falls between 1.9 and 2.1 seconds of run time.
		Host.Run(1.9f);
		Assert.Equal("HealthBulletin", ActiveScene);
		Host.Run(0.2f);
		Assert.Equal("LoginForTencent", ActiveScene);
	}

	[Fact]
	public void FailedAutoSignInOffersThreeWaysAndGuestReachesLoading()
	{
		Open("LoginForTencent");
		Host.Frames(3);
		Assert.True(GameObject.Find("Canvas/QQ").activeSelf);
		Assert.True(GameObject.Find("Canvas/Guest").activeSelf);
		Click("Canvas/Guest");
		Host.Frame();
		Assert.Equal("Loading", ActiveScene);
		Assert.Equal(SystemInfo.deviceUniqueIdentifier, AppConfig.recordFileName);
		// Records is read under its lock while Until runs frames, since the guest's record reaches
		// the server over HTTP.
		Assert.True(Until(() => { lock (Server.Records) return Server.Records.Exists(r => r["user_id"] == SystemInfo.deviceUniqueIdentifier); }));
	}

	[Fact]
	public void QQSignInIsRememberedForTheNextStart()
	{
		Open("LoginForTencent");
		Host.Frames(3);
		Click("Canvas/QQ");
		Host.Frames(2);
		Assert.Equal("Loading", ActiveScene);
		string openId = AppConfig.recordFileName;
		Assert.StartsWith("qq", openId);

		// Restart keeps the save folder, so the second start signs in by itself with the same QQ
		// id.
		Restart();
		Open("LoginForTencent");
		Host.Frames(3);
		Assert.Equal("Loading", ActiveScene);
		Assert.Equal(openId, AppConfig.recordFileName);
	}

	[Fact]
	public void LoadingOffersStoryAndSendsANewPlayerToTheTutorialRoad()
	{
		Open("Loading");
		Host.Run(2f);
		Assert.True(GameObject.Find("Canvas/Story").activeSelf);
		Assert.False(GameObject.Find("Canvas/Endless").GetComponent<Button>().interactable);
		Click("Canvas/Story");
		Assert.Equal("1000001", ActiveScene);
	}
}
