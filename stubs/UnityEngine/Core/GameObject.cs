// Stand-in for Unity's GameObject: components, activity, tags, layers, messages, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_template;   // part of a loaded prefab or of an object under construction: never wakes
		internal bool m_live;       // activeInHierarchy as last seen by the life cycle
		internal bool m_dontDestroy;
		string m_tag = "Untagged";

		public GameObject(string name) : this(name, false, typeof(Transform)) { }

		internal GameObject(string name, bool template, Type transformType)
		{
			m_name = name;
			m_template = template;
			m_transform = (Transform)Engine.CreateComponent(this, transformType);
			m_components.Add(m_transform);
			if (!template)
			{
				Engine.s_objects.Add(this);
				m_live = true;
			}
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_transform; } }
		/// <summary>
		/// Any string is stored as the tag here, and null is read as Untagged; Unity throws for a
		/// tag that is not defined in the project's tag list.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value ?? "Untagged"; } }
		/// <summary>
		/// Any integer is kept as the layer here; Unity accepts only 0 to 31 and logs an error for
		/// any other value.
		/// </summary>
		public int layer { get; set; }
		public bool CompareTag(string tag) { return m_tag == tag; }

		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				Transform p = m_transform.m_parent;
				return !m_template && !m_destroyed && m_activeSelf && (p == null || p.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			m_activeSelf = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return m_transform;
			if (typeof(RectTransform).IsAssignableFrom(type))
			{
				if (!(m_transform is RectTransform)) m_transform.ReplaceWithRect();
				return m_transform;
			}
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = Engine.CreateComponent(this, type);
			m_components.Add(c);
			if (m_live) Engine.Wake(c as MonoBehaviour);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_components)
				if (c is T) list.Add((T)(object)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			List<Component> list = new List<Component>();
			Collect(typeof(T), includeInactive, list, true);
			return list.Count > 0 ? (T)(object)list[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> list = new List<Component>();
			Collect(typeof(T), includeInactive, list, false);
			return list.ConvertAll(c => (T)(object)c).ToArray();
		}

		void Collect(Type type, bool includeInactive, List<Component> list, bool first)
		{
			Transform p = m_transform.m_parent;
			bool parentActive = p == null || (m_template ? p.gameObject.TemplateActive() : p.gameObject.activeInHierarchy);
			Collect(type, includeInactive, parentActive, list, first);
		}

		bool TemplateActive()
		{
			Transform p = m_transform.m_parent;
			return m_activeSelf && (p == null || p.gameObject.TemplateActive());
		}

		bool Collect(Type type, bool includeInactive, bool parentActive, List<Component> list, bool first)
		{
			bool active = parentActive && m_activeSelf;
			if (!active && !includeInactive) return false;
			foreach (Component c in m_components)
			{
				if (!type.IsInstanceOfType(c)) continue;
				list.Add(c);
				if (first) return true;
			}
			foreach (Transform child in m_transform.m_children)
				if (child.gameObject.Collect(type, includeInactive, active, list, first) && first) return true;
			return false;
		}

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			bool found = false;
			foreach (Component c in m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.m_destroyed) found |= Engine.Call(mb, methodName, value, true);
			}
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in Engine.s_objects)
			{
				if (!go.activeInHierarchy || go.m_name != parts[parts.Length - 1]) continue;
				Transform t = go.m_transform;
				int i = parts.Length - 2;
				for (; i >= 0; i--)
				{
					t = t.m_parent;
					if (t == null || t.gameObject.m_name != parts[i]) break;
				}
				if (i < 0 && (!name.StartsWith("/") || t.m_parent == null)) return go;
			}
			return null;
		}
	}
}
