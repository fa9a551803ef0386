// The host's part of the stand-in engine (not a Unity API): runs frames, resets, touches UI objects, builds fixtures.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		public const float kFrameTime = 1f / 60f;

		// Forgets every object, time, the active scene, queued work, loaded prefabs and the PlayerPrefs cache.
		public static void Reset()
		{
			Engine.Reset();
			Time.Reset();
			SceneManager.Reset();
			PrefabLoader.Reset();
			PlayerPrefs.Unload();
			EventSystem.current = null;
		}

		public static void SetPersistentDataPath(string path)
		{
			PlayerPrefs.Unload();
			Application.SetPersistentDataPath(path);
		}

		public static void Frame() { Engine.Frame(kFrameTime); }

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++) Frame();
		}

		// Frames for that much unscaled time.
		public static void Run(float seconds)
		{
			Frames(Mathf.CeilToInt(seconds / kFrameTime - 1e-3f));
		}

		// Runs a at the start of the next frame.
		public static void Later(Action a) { Engine.s_later.Add(a); }

		// A touch: pointer down, up and click.
		public static void Click(GameObject go)
		{
			PointerDown(go);
			PointerUp(go);
			Send<IPointerClickHandler>(go, (h, d) => h.OnPointerClick(d));
		}

		public static void PointerDown(GameObject go) { Send<IPointerDownHandler>(go, (h, d) => h.OnPointerDown(d)); }
		public static void PointerUp(GameObject go) { Send<IPointerUpHandler>(go, (h, d) => h.OnPointerUp(d)); }

		// As the event system does: the nearest object from go upwards with an enabled handler gets the event.
		static void Send<T>(GameObject go, Action<T, PointerEventData> handle) where T : class
		{
			if (go == null || !go.activeInHierarchy) return;
			PointerEventData data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				bool handled = false;
				foreach (Component c in t.gameObject.m_components.ToArray())
				{
					T h = c as T;
					Behaviour b = c as Behaviour;
					if (h == null || c.m_destroyed || (b != null && !b.isActiveAndEnabled)) continue;
					handled = true;
					try { handle(h, data); }
					catch (Exception e) { Debug.LogException(e); }
				}
				if (handled) return;
			}
		}

		// One object in the prefab format, woken.
		public static GameObject Build(string json) { return PrefabLoader.Build(json, false)[0]; }

		// A scene fixture: a JSON array of root objects, woken together.
		public static List<GameObject> BuildScene(string json) { return PrefabLoader.Build(json, true); }
	}
}
