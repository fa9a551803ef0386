// Stand-in for Unity's Instantiate: deep copy of a hierarchy, its components and their fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal class ClonePose
	{
		public Vector3 position;
		public Quaternion rotation;
		public ClonePose(Vector3 p, Quaternion r) { position = p; rotation = r; }
	}

	internal static class Cloner
	{
		const BindingFlags kFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Instantiate(Object original, ClonePose pose)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (srcGo == null)
			{
				Object copy = original.ShallowCopy();
				copy.m_name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject go = CloneTree(srcGo, map, sources);
			foreach (Component src in sources)
			{
				Component dst = (Component)map[src];
				if (src is Transform) ((Transform)dst).CopyLocal((Transform)src);
				if (src is Behaviour) ((Behaviour)dst).m_enabled = ((Behaviour)src).m_enabled;
				CopyFields(src, dst, StopType(src.GetType()), map);
			}
			go.m_name = srcGo.m_name + "(Clone)";

			Transform t = go.m_transform, st = srcGo.m_transform;
			t.m_localPosition = pose != null ? pose.position : st.position;
			t.m_localRotation = pose != null ? pose.rotation : st.rotation;
			Engine.MakeLive(new[] { go });
			return map[original] as Object;
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<Component> sources)
		{
			GameObject go = new GameObject(src.m_name, true, src.m_transform.GetType());
			go.m_activeSelf = src.m_activeSelf;
			go.tag = src.tag;
			go.layer = src.layer;
			map[src] = go;
			foreach (Component c in src.m_components)
			{
				Component copy = c is Transform ? go.m_transform : Engine.CreateComponent(go, c.GetType());
				if (!(c is Transform)) go.m_components.Add(copy);
				map[c] = copy;
				sources.Add(c);
			}
			foreach (Transform child in src.m_transform.m_children)
			{
				Transform ct = CloneTree(child.gameObject, map, sources).m_transform;
				ct.m_parent = go.m_transform;
				go.m_transform.m_children.Add(ct);
			}
			return go;
		}

		// The engine's own base classes keep their state in internal fields that the clone sets itself.
		static Type StopType(Type t)
		{
			return typeof(Transform).IsAssignableFrom(t) ? t : typeof(MonoBehaviour).IsAssignableFrom(t) ? typeof(MonoBehaviour)
				: typeof(Behaviour).IsAssignableFrom(t) ? typeof(Behaviour) : typeof(Component);
		}

		static void CopyFields(object src, object dst, Type stop, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && t != stop && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(kFields))
				{
					// Every instance field not marked NonSerialized is copied, private ones
					// included; Unity's Instantiate copies only serialized fields (public or
					// marked SerializeField), so a plain private field keeps its constructor value
					// in a Unity clone but carries the source's value here.
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					object v = f.GetValue(src), d = f.GetValue(dst);
					// As Unity's deserializer: an event the constructor made is filled in place and keeps its runtime listeners.
					if (v is Events.UnityEventBase && d != null && d.GetType() == v.GetType() && !map.ContainsKey(v))
					{
						map[v] = d;
						CopyFields(v, d, typeof(object), map);
					}
					else
						f.SetValue(dst, CloneValue(v, map));
				}
		}

		static object CloneValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object done;
			if (v is Object) return map.TryGetValue(v, out done) ? done : v;
			Type t = v.GetType();
			if (t.IsValueType || v is string || v is Delegate || v is MemberInfo) return v;
			if (map.TryGetValue(v, out done)) return done;
			if (v is YieldInstruction || v is IEnumerator) return null;

			Array a = v as Array;
			if (a != null)
			{
				if (a.Rank != 1) return v;
				Array c = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = c;
				for (int i = 0; i < a.Length; i++) c.SetValue(CloneValue(a.GetValue(i), map), i);
				return c;
			}
			// Dictionaries are copied here as lists are; Unity does not serialize Dictionary
			// fields, so its clone keeps whatever the component's constructor or field
			// initializers set.
			if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
			{
				object c = Activator.CreateInstance(t);
				map[v] = c;
				if (v is IDictionary)
					foreach (DictionaryEntry e in (IDictionary)v) ((IDictionary)c).Add(CloneValue(e.Key, map), CloneValue(e.Value, map));
				else
					foreach (object e in (IList)v) ((IList)c).Add(CloneValue(e, map));
				return c;
			}
			// Other system classes are shared; the game's and plug-ins' classes are copied field by field.
			if (t.Assembly == typeof(object).Assembly || t.Namespace != null && t.Namespace.StartsWith("System")) return v;
			object o = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			map[v] = o;
			CopyFields(v, o, typeof(object), map);
			return o;
		}
	}
}
