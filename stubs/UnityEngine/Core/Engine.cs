// Stand-in for Unity's player loop: life cycle messages, frames, fixed steps, coroutines, Invoke, deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static List<GameObject> s_objects = new List<GameObject>();
		static List<Coroutine> s_coroutines = new List<Coroutine>();
		static List<InvokeCall> s_invokes = new List<InvokeCall>();
		static List<Object> s_destroyQueue = new List<Object>();
		static List<KeyValuePair<float, Object>> s_delayedDestroy = new List<KeyValuePair<float, Object>>();
		internal static List<Action> s_later = new List<Action>();
		static double s_fixedAccumulator;
		static Dictionary<Type, Dictionary<string, MethodInfo>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		class InvokeCall
		{
			public MonoBehaviour owner;
			public string method;
			public float time, rate;
		}

		internal static void Reset()
		{
			foreach (GameObject go in s_objects) Kill(go);
			s_objects.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_destroyQueue.Clear();
			s_delayedDestroy.Clear();
			s_later.Clear();
			s_fixedAccumulator = 0;
		}

		static void Kill(GameObject go)
		{
			go.m_destroyed = true;
			go.m_live = false;
			foreach (Component c in go.m_components) c.m_destroyed = true;
		}

		internal static Component CreateComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = go;
			return c;
		}

		// ---- messages ----

		static MethodInfo FindMethod(Type type, string name)
		{
			Dictionary<string, MethodInfo> byName;
			if (!s_methods.TryGetValue(type, out byName)) s_methods[type] = byName = new Dictionary<string, MethodInfo>();
			MethodInfo found;
			if (byName.TryGetValue(name, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && (found == null || m.GetParameters().Length == 0))
						found = m;
			return byName[name] = found;
		}

		// Calls a message method by name; a method with one parameter gets the value. False when there is none.
		internal static bool Call(MonoBehaviour mb, string name, object value = null, bool withValue = false)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null) return false;
			int n = m.GetParameters().Length;
			if (n == 1 && !withValue) return false;
			try
			{
				object r = m.Invoke(mb, n == 0 ? null : new object[] { value });
				IEnumerator routine = r as IEnumerator;
				if (routine != null) StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return true;
		}

		// ---- life cycle ----

		internal static void Wake(MonoBehaviour mb)
		{
			if (mb == null || mb.m_destroyed) return;
			if (!mb.m_awoken)
			{
				mb.m_awoken = true;
				Call(mb, "Awake");
			}
			if (mb.m_enabled && !mb.m_onEnabled && !mb.m_destroyed && mb.m_gameObject.m_live)
			{
				mb.m_onEnabled = true;
				Call(mb, "OnEnable");
			}
		}

		static void Disable(MonoBehaviour mb)
		{
			if (!mb.m_onEnabled) return;
			mb.m_onEnabled = false;
			Call(mb, "OnDisable");
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb == null || !mb.m_gameObject.m_live || !mb.m_awoken) return;
			if (mb.m_enabled) Wake(mb);
			else Disable(mb);
		}

		// Brings the messages of go and its descendants in line with their activeInHierarchy.
		internal static void Refresh(GameObject go)
		{
			if (go.m_template || go.m_destroyed) return;
			bool active = go.activeInHierarchy;
			if (active != go.m_live)
			{
				go.m_live = active;
				foreach (Component c in go.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.m_destroyed) continue;
					if (active && go.m_live) Wake(mb);
					else if (!active) Disable(mb);
				}
				if (!active) StopCoroutines(go);
			}
			foreach (Transform child in go.m_transform.m_children.ToArray()) Refresh(child.gameObject);
		}

		// Makes a built tree part of the scene and wakes it.
		internal static void MakeLive(IList<GameObject> roots)
		{
			foreach (GameObject root in roots) Register(root);
			foreach (GameObject root in roots) Refresh(root);
		}

		static void Register(GameObject go)
		{
			go.m_template = false;
			s_objects.Add(go);
			foreach (Transform child in go.m_transform.m_children) Register(child.gameObject);
		}

		// ---- destroy ----

		internal static void Destroy(Object obj, float t)
		{
			if (t > 0f) s_delayedDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
			else if (!s_destroyQueue.Contains(obj)) s_destroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				List<GameObject> all = new List<GameObject>();
				Gather(go, all);
				foreach (GameObject g in all)
					if (g.m_live)
						foreach (Component c in g.m_components.ToArray())
							if (c is MonoBehaviour) Disable((MonoBehaviour)c);
				foreach (GameObject g in all)
					foreach (Component c in g.m_components.ToArray())
						if (c is MonoBehaviour && ((MonoBehaviour)c).m_awoken) Call((MonoBehaviour)c, "OnDestroy");
				Transform p = go.m_transform.m_parent;
				if (p != null) p.m_children.Remove(go.m_transform);
				foreach (GameObject g in all)
				{
					Kill(g);
					s_objects.Remove(g);
				}
				return;
			}
			Component comp = obj as Component;
			if (comp is Transform) { Debug.LogError("Can't destroy Transform component"); return; }
			if (comp != null)
			{
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null)
				{
					Disable(mb);
					if (mb.m_awoken) Call(mb, "OnDestroy");
				}
				comp.m_gameObject.m_components.Remove(comp);
			}
			obj.m_destroyed = true;
		}

		static void Gather(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.m_transform.m_children) Gather(child.gameObject, all);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.m_gameObject.m_live)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_owner = owner };
			co.m_stack.Push(routine);
			s_coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			while (!co.m_done)
			{
				IEnumerator top = co.m_stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.m_done = true; break; }
				if (!moved)
				{
					co.m_stack.Pop();
					if (co.m_stack.Count == 0) co.m_done = true;
					continue;
				}
				object cur = top.Current;
				if (cur is IEnumerator) { co.m_stack.Push((IEnumerator)cur); continue; }
				co.m_wait = cur;
				co.m_frame = Time.frameCount;
				if (cur is WaitForSeconds) co.m_resumeTime = Time.time + ((WaitForSeconds)cur).m_seconds;
				return;
			}
		}

		// phase: 0 after Update, 1 after a fixed step, 2 end of frame
		static void ResumeCoroutines(int phase)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done) continue;
				if (!co.m_owner || !co.m_owner.m_gameObject.m_live) { co.m_done = true; continue; }
				object w = co.m_wait;
				bool ready;
				if (w is WaitForFixedUpdate) ready = phase == 1;
				else if (w is WaitForEndOfFrame) ready = phase == 2;
				else if (phase != 0 || co.m_frame >= Time.frameCount) ready = false;
				else if (w is WaitForSeconds) ready = Time.time >= co.m_resumeTime;
				else if (w is Coroutine) ready = ((Coroutine)w).m_done;
				else ready = w == null || IsDone(w);
				if (ready) Step(co);
			}
			s_coroutines.RemoveAll(c => c.m_done);
		}

		// WWW, AsyncOperation and the like: wait while a bool isDone is false.
		static bool IsDone(object w)
		{
			PropertyInfo p = w.GetType().GetProperty("isDone");
			return p == null || p.PropertyType != typeof(bool) || (bool)p.GetValue(w);
		}

		static void StopCoroutines(GameObject go)
		{
			foreach (Coroutine co in s_coroutines)
				if ((object)co.m_owner.m_gameObject == go) co.m_done = true;
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			s_invokes.Add(new InvokeCall { owner = owner, method = method, time = Time.time + time, rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			s_invokes.RemoveAll(i => i.owner == (object)owner && i.method == method);
		}

		static void RunInvokes()
		{
			foreach (InvokeCall call in s_invokes.ToArray())
			{
				if (!call.owner) { s_invokes.Remove(call); continue; }
				if (call.time > Time.time || !s_invokes.Contains(call)) continue;
				if (call.rate > 0f) call.time += call.rate * Mathf.Max(1, Mathf.CeilToInt((Time.time - call.time) / call.rate + 1e-4f));
				else s_invokes.Remove(call);
				if (!Call(call.owner, call.method))
					Debug.LogError("Trying to Invoke method: " + call.owner.GetType().Name + "." + call.method + " couldn't be called.");
			}
		}

		// ---- the frame ----

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in s_objects)
				if (go.m_live)
					foreach (Component c in go.m_components)
						if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
			return list;
		}

		static bool Runs(MonoBehaviour mb) { return !mb.m_destroyed && mb.m_enabled && mb.m_gameObject.m_live; }

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (!mb.m_started && Runs(mb) && mb.m_awoken)
				{
					mb.m_started = true;
					Call(mb, "Start");
				}
		}

		static void RunPhase(string message)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.m_started && Runs(mb)) Call(mb, message);
		}

		internal static void Frame(float dt)
		{
			Action[] later = s_later.ToArray();
			s_later.Clear();
			foreach (Action a in later)
			{
				try { a(); }
				catch (Exception e) { Debug.LogException(e); }
			}

			Time.frameCount++;
			Time.s_realtime += dt;
			float scaled = dt * Time.timeScale;
			Time.time += scaled;
			RunStarts();

			s_fixedAccumulator += scaled;
			float step = Time.fixedDeltaTime;
			// Every step the accumulator holds runs here, however long the frame; Unity caps the
			// time one frame adds at Time.maximumDeltaTime, so after a long frame it runs fewer
			// fixed steps.
			while (step > 0f && s_fixedAccumulator >= step - 1e-6)
			{
				s_fixedAccumulator -= step;
				Time.deltaTime = step;
				foreach (GameObject go in s_objects.ToArray())
					if (go.m_live)
						foreach (Component c in go.m_components.ToArray())
						{
							try { if (!c.m_destroyed) c.OnEngineFixedStep(step); }
							catch (Exception e) { Debug.LogException(e); }
						}
				RunPhase("FixedUpdate");
				ResumeCoroutines(1);
			}

			Time.deltaTime = scaled;
			RunStarts();
			RunPhase("Update");
			RunInvokes();
			ResumeCoroutines(0);
			RunPhase("LateUpdate");
			ResumeCoroutines(2);
			EndOfFrame();
		}

		static void EndOfFrame()
		{
			foreach (KeyValuePair<float, Object> d in s_delayedDestroy.ToArray())
				if (d.Key <= Time.time)
				{
					s_delayedDestroy.Remove(d);
					if (!s_destroyQueue.Contains(d.Value)) s_destroyQueue.Add(d.Value);
				}
			while (s_destroyQueue.Count > 0)
			{
				Object obj = s_destroyQueue[0];
				s_destroyQueue.RemoveAt(0);
				DestroyNow(obj);
			}
			SceneManager.LoadPending();
		}

		// The scene change: roots not kept by DontDestroyOnLoad go.
		internal static void UnloadScene()
		{
			foreach (GameObject go in s_objects.ToArray())
				if (!go.m_destroyed && go.m_transform.m_parent == null && !go.m_dontDestroy) DestroyNow(go);
		}
	}
}
