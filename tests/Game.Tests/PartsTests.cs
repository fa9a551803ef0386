/*
 * Checks shared building blocks outside any scene: config and localization tables with their
 * fallback text, the notification center, the object pool, the button and scrollbar input helpers,
 * and the slide-out close used by dialogs. Objects come from new GameObject, from prefabs or from
 * JSON through Host.Build. They are driven with Host frames, runs and pointer events.
 */
using System.Collections.Generic;
using Config;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class PartsTests : GameTest
{
	// An observer for the notification tests.
	public class Receiver : MonoBehaviour
	{
		/// <summary>
		/// Collects what the notification center delivers, in order; the methods are reached by the
		/// names passed to AddObserver.
		/// </summary>
		public List<string> got = new List<string>();
		void OnPing() { got.Add("ping"); }
		void OnData(string data) { got.Add(data); }
	}

	[Fact]
	public void ConfigLoadsEveryTableInTheLanguageAndTextsFallBackToUnknown()
	{
		LoadConfig();
		ConfigManager config = ConfigManager.GetInstance();
		// Without a language choice the tables load in Chinese; ids missing from a table give
		// "[UNKNOWN]".
		Assert.Equal("第{0}天", Localization.GetInstance().GetText(18));
		Assert.Equal("一袋金币", Localization.GetInstance().GetShopText(2));
		Assert.Equal("[UNKNOWN]", Localization.GetInstance().GetText(999));
		Assert.Equal("[UNKNOWN]", Localization.GetInstance().GetShopText(999));
		Assert.Equal(450, config.Copy.Query(2, item => item.CopyId == 20002).TotalLength);
		Assert.Equal(3, config.Copy.QueryArray(9).Length);
		Assert.Equal(10, config.Vehicle.QueryArray(item => true).Length);
		Assert.Equal(7, config.SignItem.QueryArray(item => true).Length);
		Assert.Null(config.Copy.Query(2, item => item.CopyId == 30001));

		Localization.GetInstance().localization = GameDefine.LocalizationType.English;
		LoadConfig();
		Assert.Equal("A bag of coins", Localization.GetInstance().GetShopText(2));
		// A Localized component with m_textId 18 replaces its Text by the next frame; one without
		// an id leaves the text as it was.
		GameObject label = Host.Build("{\"name\": \"L\", \"components\": [{\"type\": \"Text\", \"text\": \"-\"}, {\"type\": \"Localized\", \"m_textId\": 18}]}");
		GameObject unset = Host.Build("{\"name\": \"U\", \"components\": [{\"type\": \"Text\", \"text\": \"-\"}, {\"type\": \"Localized\"}]}");
		Host.Frame();
		Assert.Equal("Day {0}", label.GetComponent<Text>().text);
		Assert.Equal("-", unset.GetComponent<Text>().text);
	}

	[Fact]
	public void NotificationsReachEachObserverOnceUntilRemovedOrDestroyed()
	{
		Receiver a = new GameObject("A").AddComponent<Receiver>();
		Receiver b = new GameObject("B").AddComponent<Receiver>();
		NotificationCenter center = NotificationCenter.GetNotifictionCenter();
		center.AddObserver("PING", a, "OnPing");
		// The repeated registration of a for PING delivers once, and posting a name nobody
		// observes adds nothing.
		center.AddObserver("PING", a, "OnPing");
		center.AddObserver("PING", b, "OnPing");
		center.AddObserver("DATA", a, "OnData");
		center.Post("PING");
		center.Post("DATA", "42");
		center.Post("NOBODY");
		Assert.Equal(new[] { "ping", "42" }, a.got);
		Assert.Equal(new[] { "ping" }, b.got);

		center.RemoveObserver("PING", a, "OnPing");
		// After a's observer is removed and b is destroyed, a further PING adds nothing to a.
		Object.Destroy(b.gameObject);
		Host.Frame();
		center.Post("PING");
		Assert.Equal(2, a.got.Count);
	}

	[Fact]
	public void PoolReusesHiddenInstancesRecyclesTheOldestAndHidesAfterADelay()
	{
		GameObject prefab = AssetLoader.LoadObjectFromCacheOrAssetBundle<GameObject>(AssetFamily.Particles, "baozha");
		PoolManager pool = PoolManager.GetInstance();
		// With these pool settings the first two requests give distinct instances parented to the
		// pool. A destroyed one is hidden and handed back first, and the next request returns
		// second instead of a new object.
		pool.Setting("baozha", 2, 1);
		GameObject first = pool.Instantiate(prefab);
		Host.Frame();
		GameObject second = pool.Instantiate(prefab);
		Host.Frame();
		Assert.NotSame(first, second);
		Assert.Same(pool.transform, first.transform.parent);

		pool.Destroy(first);
		Assert.False(first.activeSelf);
		Assert.Same(first, pool.Instantiate(prefab));
		Assert.True(first.activeSelf);
		Host.Frame();
		Assert.Same(second, pool.Instantiate(prefab));

		// A delayed destroy keeps the instance active at 0.4 seconds and hides it by 0.6.
		pool.Destroy(second, 0.5f);
		Host.Run(0.4f);
		Assert.True(second.activeSelf);
		Host.Run(0.2f);
		Assert.False(second.activeSelf);
	}

	[Fact]
	public void ButtonExtensionRaisesDownAndUpForTheLeftButtonAndClicksWithASound()
	{
		LoadConfig();
		GameObject dialog = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "MobileDialog");
		ButtonExtension button = dialog.transform.Find("Forward").GetComponent<ButtonExtension>();
		List<string> events = new List<string>();
		button.onDown.AddListener(() => events.Add("down"));
		button.onUp.AddListener(() => events.Add("up"));
		PointerEventData right = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Right };
		// Right-button presses raise neither event; Host.Click raises down then up, and the button
		// carries a child AudioSource with the button clip.
		button.OnPointerDown(right);
		button.OnPointerUp(right);
		Assert.Empty(events);

		Host.Click(button.gameObject);
		Assert.Equal(new[] { "down", "up" }, events);
		AudioSource sound = button.GetComponentInChildren<AudioSource>();
		Assert.True(sound != null && sound.clip.name == "button");

		// With navigation off the button raises neither down nor up.
		button.navigation = new Navigation { mode = Navigation.Mode.None };
		Host.Click(button.gameObject);
		Assert.Equal(2, events.Count);
		button.navigation = Navigation.defaultNavigation;

		// A non-interactable button ignores pointer down.
		button.interactable = false;
		Host.PointerDown(button.gameObject);
		Assert.Equal(2, events.Count);
	}

	[Fact]
	public void ScrollbarValueSetsItsAxis()
	{
		GameObject go = Host.Build("{\"name\": \"Steer\", \"components\": [{\"type\": \"InputAxisScrollbar\", \"axis\": \"Direction\"}]}");
		// Restart set Direction to 0, so the -0.5 read back comes from this handle value of 0.25.
		go.GetComponent<InputAxisScrollbar>().HandleInput(0.25f);
		Assert.Equal(-0.5f, CrossPlatformInputManager.GetAxis("Direction"));
	}

	[Fact]
	public void DestroySelfSlidesTheBackgroundOutThenDestroysTheView()
	{
		GameObject dialog = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "GameModeDialog");
		Host.Frame();
		Transform background = dialog.transform.Find("Background");
		Host.Click(dialog.transform.Find("Background/Quit").gameObject);
		// At 0.15 seconds the background is part way down and the dialog still exists; by 0.35 it
		// is destroyed, which Unity's null comparison reports for destroyed objects.
		Host.Run(0.15f);
		Assert.InRange(background.localPosition.y, -639f, -1f);
		Assert.True(dialog != null);
		Host.Run(0.2f);
		Assert.True(dialog == null);
	}
}
