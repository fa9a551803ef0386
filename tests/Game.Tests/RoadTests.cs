/*
 * Plays the road scene through xunit tests: RoadTest writes a save, loads stage 10001 and offers
 * input, physics and lookup helpers, and RoadTests uses them for setup, driving, zombies, boxes
 * and bombs, stage completion and failure, the pause menu, the boost purchase, the tutorial, armor
 * and sharing. Input goes through CrossPlatformInputManager axes, while Speed writes the vehicle
 * body's velocity directly. A test that needs another save calls Restart and then StartRoad again.
 * Results are read from scene objects found by path, from DriveController.vehicle, and from the
 * DataManager instance.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;
using Object = UnityEngine.Object;

// Road scenes (examples/Start/Scenes/Road.json): the play rig, driving, zombies, boxes, the stage's end, menus, tutorial and sharing.
public abstract class RoadTest : GameTest
{
	// The save as the test needs it (eight runs: no tutorial), then the road.
	protected static DataManager StartRoad(Action<DataManager> setup = null)
	{
		LoadConfig();
		DataManager data = DataManager.GetInstance();
		data.user.times = 8;
		// setup runs before Save, so its changes are part of the save the scene starts from.
		if (setup != null) setup(data);
		data.Save();
		UnityEngine.SceneManagement.SceneManager.LoadScene("10001");
		// Two frames give the loaded scene time to start before the caller asserts on it.
		Host.Frames(2);
		return data;
	}

	protected static Action<DataManager> Part(GameDefine.AccesoriesType type)
	{
		// Returns a StartRoad setup that raises one accessory level on vehicle 1; Part(Gun), for
		// example, gives the run a gun and a bullet counter.
		return d => d.garage.GetVehicle(1).AddAccessoriesLevel(type);
	}

	// The Android app's own sign-in, made before the game asks for the platform.
	protected static void SignIn(string method)
	{
		// Calls the named method on Unity's current Android activity object.
		new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call(method);
		Host.Frame();
	}

	protected static void Axes(float accelerate, float boost = 0, float direction = 0)
	{
		// Each call sets all three axes, so an axis left out is reset to 0 rather than kept from
		// before.
		CrossPlatformInputManager.SetAxis("Accelerate", accelerate);
		CrossPlatformInputManager.SetAxis("Boost", boost);
		CrossPlatformInputManager.SetAxis("Direction", direction);
	}

	// The stand-in turns no wheels: the test gives the body the speed the motor would.
	protected static void Speed(float x)
	{
		Body.velocity = new Vector2(x, 0);
		// The angular velocity is cleared as well, so the body does not keep any spin from earlier
		// frames.
		Body.angularVelocity = 0;
	}

	// Engine started, then standing still: too slow ends the run with the result dialog.
	protected static void FailRun()
	{
		Axes(1);
		// Three frames of throttle count as starting the engine before the vehicle is stopped.
		Host.Frames(3);
		Axes(0);
		Speed(0);
		// The driving test shows the too-slow ending arriving between 1.8 s and 3.3 s after
		// stopping, so 3.5 s is enough for it.
		Host.Run(3.5f);
		Assert.True(GameObject.Find("ResultDialog(Clone)") != null);
	}

	protected static void CompleteRun()
	{
		Axes(1);
		// At 20 units per second for 3 s the run reaches the finish; the completion test then
		// reads a distance of 40.
		Speed(20);
		Host.Run(3f);
	}

	protected static string TextOf(string path)
	{
		GameObject go = GameObject.Find(path);
		// The message names the path, so a missing object fails with that path instead of a null
		// reference on the next line.
		Assert.True(go != null, path + " not found");
		return go.GetComponent<Text>().text;
	}

	protected static string Text(int id) { return Localization.GetInstance().GetText(id); }

	/// <summary>
	/// The rigidbody of the vehicle that DriveController currently drives.
	/// </summary>
	protected static Rigidbody2D Body { get { return DriveController.vehicle.vehicleRigidBody; } }

	protected static bool Exists(string path) { return GameObject.Find(path) != null; }

}

public class RoadTests : RoadTest
{
	[Fact]
	public void RunSetupPutsTheVehicleAtTheStartWithItsPartsAndShowsTheRig()
	{
		StartRoad(Part(GameDefine.AccesoriesType.Gun));
		// With a gun level the vehicle starts with 30 bullets, the fuel pointer at 32 degrees and
		// the boost pointer at 30 degrees, the full-tank positions.
		Assert.Equal(new Vector3(1, 0, -1), DriveController.vehicle.position);
		Assert.True(DriveController.vehicle.body.Find("Gun").gameObject.activeSelf);
		Assert.Equal("30", TextOf("Top/BulletImage/Text"));
		Assert.Equal(32f, GameObject.Find("Dial/Fuel/Pointer").transform.rotation.eulerAngles.z, 1);
		Assert.Equal(30f, GameObject.Find("Dial/Boost/Pointer").transform.rotation.eulerAngles.z, 1);
		Assert.True(GameObject.Find("MobileDialog(Clone)/Boost").activeSelf);
		Assert.Equal(Text(47), TextOf("Record/Line/Finish/City"));
		Assert.Equal(Text(46), TextOf("Roads/r0/Sign/Canvas/city"));
		Assert.Equal("bg001", GameObject.Find("Background00(Clone)/bg0").GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal(string.Format(Text(18), 1), TextOf("TipPanel/Text"));
		// The whole rig has to share one Canvas.
		Assert.Single(Object.FindObjectsOfType<Canvas>());
	}

	[Fact]
	public void DrivingUsesMotorBoostAndTurnAndEndsWhenTooSlow()
	{
		StartRoad();
		Axes(1, 1, 1);
		Host.Run(0.5f);
		WheelJoint2D wheel = DriveController.vehicle.wheelJoints[0];
		// A negative motor speed on the first wheel joint and a negative body spin come from
		// throttle and a direction of 1.
		Assert.True(wheel.useMotor && wheel.motor.motorSpeed < 0);
		Assert.True(Body.angularVelocity < 0);
		Assert.True(DriveController.vehicle.position.x > 1.5f);
		// Half a second of throttle uses 0.4 to 1 unit of fuel from the full 30, and about half a
		// unit of boost from the full 3.
		Assert.InRange(DriveController.vehicle.fuel, 29f, 29.6f);
		Assert.InRange(DriveController.vehicle.boost, 2f, 2.6f);
		Assert.True(GameObject.Find("Dial/Fuel/Pointer").transform.rotation.eulerAngles.z > 32.5f);
		// Both pointers turn past their full positions as fuel and boost are used.
		Assert.True(GameObject.Find("Dial/Boost/Pointer").transform.rotation.eulerAngles.z > 40f);
		Assert.NotEqual("0", TextOf("Dial/Velocity/Text"));
		Assert.Equal(DriveController.vehicle.position.x + 2, Camera.main.transform.position.x, 2);
		// The next road piece is active once the vehicle has moved ahead.
		Assert.True(GameObject.Find("Roads/r1").activeSelf);

		Axes(1, 1);
		// After 3.2 s of boosting in all, the same time the supply tests wait for the boost to run
		// out, tip 30 shows.
		Host.Run(2.7f);
		Assert.Equal(Text(30), TextOf("TipPanel/Text"));
		Axes(0);
		Speed(0);
		// After 1.8 s at a standstill, tip 29 is shown and the run has not yet ended; 1.5 s later
		// it has.
		Host.Run(1.8f);
		Assert.Equal(Text(29), TextOf("TipPanel/Text"));
		Assert.False(Exists("ResultDialog(Clone)"));
		Host.Run(1.5f);
		Assert.True(Exists("ResultDialog(Clone)"));
	}

	[Fact]
	public void RunningOutOfFuelShowsItsTip()
	{
		StartRoad();
		Axes(1);
		Speed(1.1f);
		// Fuel drains at about one unit per second of throttle, so the full 30 is gone after 30.5
		// s.
		Host.Run(30.5f);
		Assert.Equal(Text(31), TextOf("TipPanel/Text"));
		Assert.Equal(0f, DriveController.vehicle.fuel);
	}

	[Fact]
	public void ZombiesWakeWalkLeapAndDieWithRagdollsThatAreCounted()
	{
		StartRoad(Part(GameDefine.AccesoriesType.Armor));
		GameObject walker = GameObject.Find("Roads/r0").transform.Find("Walker").gameObject;
		// The walker starts inactive and is woken during the first half second, then walks left
		// past x = 6.
		Assert.False(walker.activeSelf);
		Host.Run(0.5f);
		Assert.True(walker.activeSelf);
		Assert.True(walker.transform.position.x < 6);
		GameObject pursuer = GameObject.Find("Pursuer");
		// The pursuer is not a child of any object, unlike the walker, which stays under r0.
		Assert.Null(pursuer.transform.parent);
		Host.Run(1f);
		// An upward velocity after a further second is the pursuer's leap.
		Assert.True(pursuer.GetComponent<Rigidbody2D>().velocity.y > 0);

		Collider2D saw = DriveController.vehicle.body.Find("Saw").GetComponent<Collider2D>();
		// SendMessage calls each zombie's trigger handler directly with the saw's collider,
		// standing for a saw hit.
		walker.SendMessage("OnTriggerEnter2D", saw);
		pursuer.SendMessage("OnTriggerEnter2D", saw);
		Host.Frame();
		Assert.True(walker == null && pursuer == null);
		// Two kills leave two DestroyController objects, one ragdoll part is found by name, and
		// one zombie has grabbed the armored vehicle with a single joint.
		Assert.Equal(2, Object.FindObjectsOfType<DestroyController>().Length);
		Assert.True(Exists("Ragdoll(Clone)/body/juzi8"));
		Assert.Equal(1, DriveController.vehicle.attachZombies);
		Assert.Single(Object.FindObjectsOfType<GraspJonitController>());

		FailRun();
		// The failed run's result dialog counts both killed zombies.
		Assert.Equal(string.Format(Text(21), 2), TextOf("ResultDialog(Clone)/Background/Background/ZombiesHitValue"));
	}

	[Fact]
	public void ZombieRulesCrashBombPursuerAndHardLevels()
	{
		StartRoad();
		Transform road = GameObject.Find("Roads/r0").transform;
		// r0 starts with 10 children; more than 10 at the hard level means zombies were cloned.
		Assert.Equal(10, road.childCount);
		Host.Run(0.5f);
		GameObject walker = GameObject.Find("Roads/r0/Walker");
		GameObject pursuer = GameObject.Find("Pursuer");
		Rigidbody2D box = road.Find("Box").GetComponent<Rigidbody2D>();
		// A slow crash leaves a walker, a hard one kills it; a running zombie outlives a fast crash.
		walker.SendMessage("OnCollisionEnter2D", new Collision2D { rigidbody = box, relativeVelocity = new Vector2(3, 0) });
		pursuer.SendMessage("OnCollisionEnter2D", new Collision2D { rigidbody = box, relativeVelocity = new Vector2(9, 0) });
		Host.Frame();
		Assert.True(walker != null && pursuer != null);
		// A second crash at 9 kills the walker, where 3 did not.
		walker.SendMessage("OnCollisionEnter2D", new Collision2D { rigidbody = box, relativeVelocity = new Vector2(9, 0) });
		// A pursuer can't be shot, but a bomb blasts it.
		pursuer.GetComponent<ZombieController>().ShootZombie();
		Host.Frame();
		Assert.True(walker == null && pursuer != null);
		GameObject.Find("Roads/r0/Bomb").SendMessage("OnTriggerEnter2D", pursuer.GetComponent<BoxCollider2D>());
		Host.Frame();
		Assert.True(pursuer == null);
		// Walker and pursuer each leave one DestroyController.
		Assert.Equal(2, Object.FindObjectsOfType<DestroyController>().Length);
		// A ragdoll part's break force is its hinge joint's.
		GameObject part = Host.Build("{\"name\": \"arm\", \"components\": [{\"type\": \"HingeJoint2D\", \"breakForce\": 700}, {\"type\": \"ZombiePartController\"}]}");
		Assert.Equal(700f, part.GetComponent<ZombiePartController>().breakForce);

		// At the hardest level zombies are cloned at random (none cloned in three tries: 1 in 260000).
		bool cloned = false;
		for (int i = 0; i < 3 && !cloned; i++)
		{
			// Restart clears the running game, so each try loads the road again from a fresh save.
			Restart();
			StartRoad(d => d.user.hardLv = 3);
			cloned = GameObject.Find("Roads/r0").transform.childCount > 10;
		}
		Assert.True(cloned);
	}

	[Fact]
	public void GunShootsZombiesAheadWhileBulletsLast()
	{
		StartRoad(Part(GameDefine.AccesoriesType.Gun));
		GameObject walker = GameObject.Find("Roads/r0").transform.Find("Walker").gameObject;
		// The gun gets up to 200 frames to kill the walker; the loop stops as soon as Unity
		// reports the object destroyed.
		for (int i = 0; i < 200 && walker != null; i++) Host.Frame();
		Assert.True(walker == null);
		Assert.True(DriveController.vehicle.body.Find("Vehicle1Fire(Clone)") != null);
		Assert.True(Exists("Ragdoll(Clone)"));
		// A pursuer in the line of fire takes bullets but is not shot.
		Assert.True(Exists("Pursuer"));
		// At least one of the 30 bullets has been fired and some remain, and the counter shows the
		// same number.
		Assert.InRange(DriveController.vehicle.bulletCount, 1, 29);
		Assert.Equal(DriveController.vehicle.bulletCount.ToString(), TextOf("Top/BulletImage/Text"));
	}

	[Fact]
	public void HardCrashesShatterBoxesAndTheBombBlastsItsNeighbours()
	{
		StartRoad();
		GameObject box = GameObject.Find("Roads/r0/Box");
		// A relative speed of 5 breaks a box and 1 does not, as the first collision below shows.
		Collision2D crash = new Collision2D { rigidbody = Body, relativeVelocity = new Vector2(5, 0) };
		box.SendMessage("OnCollisionEnter2D", new Collision2D { rigidbody = Body, relativeVelocity = new Vector2(1, 0) });
		Host.Frame();
		Assert.True(box != null);
		GameObject[] boxes = new GameObject[13];
		// Thirteen copies: boxes[0] is kept for the bomb, and boxes[1] to boxes[12] plus the
		// original make 13 boxes smashed within half a second, which brings up the Awesome effect.
		for (int i = 0; i < boxes.Length; i++) boxes[i] = Object.Instantiate(box);
		Host.Frame();
		box.SendMessage("OnCollisionEnter2D", crash);
		Host.Frame();
		Assert.True(box == null);
		GameObject pieces = GameObject.Find("BoxPieces(Clone)");
		// The box pieces are taken from a pool and sit under its [PoolManager] object.
		Assert.Equal("[PoolManager]", pieces.transform.parent.name);
		// The first piece is thrown with a negative x velocity.
		Assert.True(pieces.transform.GetChild(0).GetComponent<Rigidbody2D>().velocity.x < 0);
		for (int i = 1; i < boxes.Length; i++) boxes[i].SendMessage("OnCollisionEnter2D", crash);
		Host.Run(0.5f);
		Assert.True(Exists("Awesome(Clone)"));

		GameObject bomb = GameObject.Find("Roads/r0/Bomb");
		GameObject walker = GameObject.Find("Roads/r0/Walker");
		// The crash sets the bomb off, then the two trigger calls put a box and the walker inside
		// its blast.
		bomb.SendMessage("OnCollisionEnter2D", crash);
		bomb.SendMessage("OnTriggerEnter2D", boxes[0].GetComponent<Collider2D>());
		bomb.SendMessage("OnTriggerEnter2D", walker.GetComponent<BoxCollider2D>());
		Host.Frame();
		// The blast collider has grown to radius 4, and within one frame the box and the walker
		// are destroyed, while the bomb itself is gone after a further second.
		Assert.Equal(4f, bomb.GetComponent<CircleCollider2D>().radius);
		Assert.True(Exists("BombPieces(Clone)/a/TrailSmoke(Clone)"));
		Assert.True(Exists("baozha(Clone)"));
		Assert.True(boxes[0] == null && walker == null);
		Host.Run(1f);
		Assert.True(bomb == null);
	}

	[Fact]
	public void StageCompletePaysAndMovesToTheNextStage()
	{
		DataManager data = StartRoad();
		CompleteRun();
		string dialog = "CompleteDialog(Clone)/Background/Background/";
		Assert.Equal(string.Format(Text(19), 40f), TextOf(dialog + "DistancesValue"));
		// The 40 distance pays 40 cash, and the total must be larger, so other earnings are added
		// on top.
		Assert.Equal("40", TextOf(dialog + "DistancesCash/Text"));
		int total = int.Parse(TextOf(dialog + "TotalCashValue/Text"));
		Assert.True(total > 40);
		Click(dialog + "Ok");
		Assert.Equal("Garage", ActiveScene);
		Assert.Equal(2, data.user.day);
		// The save starts with 300 money, so the total is added to it; the day and the stage id
		// each advance by one.
		Assert.Equal(300 + total, data.user.money);
		Assert.Equal(10002, data.copy.copyId);
	}

	[Fact]
	public void CompletingACityMovesToTheNextCityAndTheLastCityRaisesTheDifficulty()
	{
		// Each row is start stage, start level, expected stage, expected level: 10003 at level 1
		// goes to 20001; 90003 at level 1 returns to 10001 at level 2; 90003 at level 3 goes to
		// 100001 and stays at level 3.
		foreach (int[] c in new[] { new[] { 10003, 1, 20001, 1 }, new[] { 90003, 1, 10001, 2 }, new[] { 90003, 3, 100001, 3 } })
		{
			Restart();
			DataManager data = StartRoad(d => { d.copy.copyId = c[0]; d.user.hardLv = c[1]; });
			CompleteRun();
			Click("CompleteDialog(Clone)/Background/Background/Ok");
			Assert.Equal(c[2], data.copy.copyId);
			Assert.Equal(c[3], data.user.hardLv);
		}
	}

	[Fact]
	public void StageFailedShowsTheResultAndPays()
	{
		// A best distance of 30 is saved beforehand for the progress bar.
		DataManager data = StartRoad(d => d.copy.historyDistance = 30);
		FailRun();
		string dialog = "ResultDialog(Clone)/Background/Background/";
		Assert.Equal(string.Format(Text(18), 1), TextOf(dialog + "Day"));
		Assert.Equal(string.Format(Text(19), 1f), TextOf(dialog + "DistancesValue"));
		// A run of 1 out of 40 scales the bar to 0.025, and the cursor sits at 325 × 0.25 = 81.25.
		Assert.Equal(1f / 40, GameObject.Find(dialog + "Progress/Foreground").transform.localScale.x, 3);
		Assert.Equal(325f * 0.25f, GameObject.Find(dialog + "Progress/Cursor").transform.localPosition.x, 2);
		int total = int.Parse(TextOf(dialog + "TotalCashValue/Text"));
		Click(dialog + "Garage");
		Assert.Equal("Garage", ActiveScene);
		// Restarting and loading the config again reads the save back, so the checks below show
		// what was stored, not only what was in memory.
		Restart();
		LoadConfig();
		Assert.Equal(2, DataManager.GetInstance().user.day);
		Assert.Equal(300 + total, DataManager.GetInstance().user.money);
		Assert.Equal(10001, DataManager.GetInstance().copy.copyId);
	}

	[Fact]
	public void PauseMenuResumesRestartsAndGoesToGarage()
	{
		StartRoad();
		Click("Top/MenuButton");
		// Opening the menu calls showPauseAdView on the activity and stops time with a time scale
		// of 0.
		Assert.Contains("showPauseAdView", AndroidActivity.calls);
		Assert.Equal(0f, Time.timeScale);
		Click("MenuDialog(Clone)/Background/Music");
		// The music button's label uses text 14 filled with text 17 once music is turned off.
		Assert.Equal(string.Format(Text(14), Text(17)), TextOf("MenuDialog(Clone)/Background/Music/Text"));
		Assert.False(SoundManager.GetInstance().enabledBackgroundMuisc);
		Click("MenuDialog(Clone)/Background/Sound");
		Assert.False(SoundManager.GetInstance().enaledSoundEffect);
		Click("MenuDialog(Clone)/Background/Resume");
		// Half a second after Resume the dialog is gone and the time scale is back to 1.
		Host.Run(0.5f);
		Assert.False(Exists("MenuDialog(Clone)"));
		Assert.Equal(1f, Time.timeScale);

		Speed(5);
		Host.Run(0.5f);
		Click("Top/MenuButton");
		Click("MenuDialog(Clone)/Background/Restart");
		Host.Frame();
		// Restart reloads scene 10001, so the vehicle is back at its start x of 1 and time runs
		// normally.
		Assert.Equal("10001", ActiveScene);
		Assert.Equal(1f, DriveController.vehicle.position.x);
		Assert.Equal(1f, Time.timeScale);

		Click("Top/MenuButton");
		Click("MenuDialog(Clone)/Background/Garage");
		Assert.Equal("Garage", ActiveScene);
	}

	[Fact]
	public void PauseMenuIsLockedBeforeEightRuns()
	{
		// With seven runs saved the menu button opens no dialog.
		StartRoad(d => d.user.times = 7);
		Click("Top/MenuButton");
		Assert.False(Exists("MenuDialog(Clone)"));
	}

	[Fact]
	public void BoostSupplyShowsWhenBoostRunsOutAndPaidRefillsIt()
	{
		SignIn("loginQQPlatform");
		// Both the activity and the server report the payment as done, so the purchase succeeds.
		AndroidActivity.paid = true;
		Server.Paid = true;
		StartRoad();
		Assert.False(Object.FindObjectOfType<Canvas>().transform.Find("Supply").gameObject.activeSelf);
		Axes(1, 1);
		// 3.2 s of boosting empties the full 3 units and shows the Supply button.
		Host.Run(3.2f);
		Axes(0);
		Speed(0);
		Click("Supply");
		Assert.Equal(Text(56), TextOf("MessageBox(Clone)/Background/Content"));
		Click("MessageBox(Clone)/Background/Yes");
		// Until waits for the purchase to finish and remove the button.
		Until(() => !Exists("Supply"));
		Assert.False(Exists("Supply"));
		Assert.Equal(3f, DriveController.vehicle.boost);
		// Boost is back to its full 3, with the pointer at its 30-degree full position.
		Assert.Equal(30f, GameObject.Find("Dial/Boost/Pointer").transform.rotation.eulerAngles.z, 1);
		Assert.Contains(AndroidActivity.calls, c => c.StartsWith("pay"));
	}

	[Fact]
	public void UnpaidBoostSupplyKeepsBoostEmpty()
	{
		SignIn("loginQQPlatform");
		StartRoad();
		Axes(1, 1);
		Host.Run(3.2f);
		Axes(0);
		Speed(0);
		Click("Supply");
		Click("MessageBox(Clone)/Background/Yes");
		// Without payment the game resumes at time scale 1, and one more frame passes before the
		// button is checked again.
		Until(() => Time.timeScale == 1f);
		Host.Frame();
		Assert.True(Exists("Supply"));
		Assert.Equal(0f, DriveController.vehicle.boost);
	}

	[Fact]
	public void TutorialGuidesTheControlsBrakesAtItsStopsAndPaysAtTheEnd()
	{
		// Zero runs starts the tutorial guide.
		DataManager data = StartRoad(d => d.user.times = 0);
		const string controls = "MobileDialog(Clone)/";
		Assert.Equal(Text(71), TextOf("Guide(Clone)/StartText"));
		// Backward is disabled until the guide reaches it, and each control in turn shows a Mark
		// to click.
		Assert.False(GameObject.Find(controls + "Backward").GetComponent<Button>().enabled);
		Click("MobilePanel(Clone)");
		Assert.Equal(Text(72), TextOf("Guide(Clone)/StartText"));
		foreach (string button in new[] { "Backward", "Forward", "Accelerate" })
		{
			Assert.True(GameObject.Find(controls + button + "/Mark").activeSelf);
			Click(controls + button);
		}
		Assert.False(Exists("Guide(Clone)"));

		Axes(1);
		Speed(3);
		Host.Run(2f);
		Assert.True(Exists("Guide(Clone)") && Exists(controls + "Boost/ring4"));
		// The tutorial stops the vehicle between x = 5 and 5.2, with no speed, at its boost stop.
		Assert.InRange(DriveController.vehicle.position.x, 5f, 5.2f);
		Assert.Equal(0f, Body.velocity.x, 2);
		Host.PointerDown(GameObject.Find(controls + "Boost"));
		Axes(1, 1);
		Host.Run(0.5f);
		Axes(1);
		Host.Run(1f);
		Assert.True(Exists("Guide(Clone)") && Exists("MobilePanel(Clone)"));
		// After boosting the vehicle is stopped again at the next stop until the panel is clicked.
		Assert.Equal(0f, Body.velocity.x, 2);
		Click("MobilePanel(Clone)");
		Assert.False(Exists("Guide(Clone)"));

		CompleteRun();
		Assert.False(Exists("CompleteDialog(Clone)"));
		// The tutorial run shows no complete dialog; money is the 300 start plus 40, and the run
		// count is 6.
		Assert.Equal(340, data.user.money);
		Assert.Equal(6, data.user.times);
		Click("MobilePanel(Clone)");
		Assert.Equal("Garage", ActiveScene);
	}

	[Fact]
	public void BrokenArmorFallsOffWithSmoke()
	{
		StartRoad(Part(GameDefine.AccesoriesType.Armor));
		Transform front = DriveController.vehicle.body.Find("FrontDefence");
		Assert.True(front.gameObject.activeSelf);
		// Breaking the front armor's joint by message removes the part and leaves a smoke object
		// on the body.
		front.SendMessage("OnJointBreak2D", front.GetComponent<FixedJoint2D>());
		Host.Frame();
		Assert.Null(DriveController.vehicle.body.Find("FrontDefence"));
		Assert.NotNull(DriveController.vehicle.body.Find("yan"));
	}

	[Fact]
	public void ShareTheResultScreenshotToQQ()
	{
		SignIn("loginQQPlatform");
		StartRoad();
		FailRun();
		Click("ResultDialog(Clone)/Background/PackBackground/Frame/ScreenShot");
		Click("ShareScreenShotDialog(Clone)/Background/Share");
		// The shared screenshot is written as screenshot.jpg under the test's data path, and that
		// path is passed to the friend-share call.
		string path = Path.Combine(m_dataPath, "screenshot.jpg");
		Assert.True(File.Exists(path));
		Click("ShareToQQDialog(Clone)/Background/Friend");
		Assert.Contains("shareToQQFriend(" + path + ")", AndroidActivity.calls);
	}

	[Fact]
	public void ShareIsOfferedByPlatform()
	{
		// WeChat shares a completed stage, but not a result; a guest sees no share at all.
		SignIn("loginWXPlatform");
		StartRoad();
		FailRun();
		Click("ResultDialog(Clone)/Background/PackBackground/Frame/ScreenShot");
		// After a failed run with this sign-in, the screenshot opens no share dialog.
		Assert.False(Exists("ShareScreenShotDialog(Clone)"));

		Restart();
		SignIn("loginWXPlatform");
		StartRoad();
		CompleteRun();
		Click("CompleteDialog(Clone)/Background/PackBackground/Frame/ScreenShot");
		Click("ShareScreenShotDialog(Clone)/Background/Share");
		Assert.True(Exists("ShareToWeChatDialog(Clone)"));

		Restart();
		// Signing out leaves a guest, whose result dialog has no share text.
		SignIn("loginout");
		StartRoad();
		FailRun();
		Assert.False(Exists("ResultDialog(Clone)/Background/PackBackground/ShareText"));
	}
}
