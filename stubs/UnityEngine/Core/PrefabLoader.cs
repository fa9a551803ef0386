// Stand-in for Unity's asset import and scene/prefab deserialisation: builds objects from the JSON prefab format
// and loads assets (prefab, sprite, clip, text) from files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
	internal static class PrefabLoader
	{
		const BindingFlags kMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static Dictionary<string, GameObject> s_templates = new Dictionary<string, GameObject>();
		static Dictionary<string, Type> s_types = new Dictionary<string, Type>();
		static bool s_referencesLoaded;

		class Context
		{
			public string baseDir;
			public List<GameObject> roots = new List<GameObject>();
			public bool scene;
			public List<KeyValuePair<Component, JsonElement>> pending = new List<KeyValuePair<Component, JsonElement>>();
			public HashSet<Component> claimed = new HashSet<Component>();
		}

		internal static void Reset() { s_templates.Clear(); }

		// ---- assets ----

		internal static Object LoadNamed(string folder, string name, Type type)
		{
			string[] exts;
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) exts = new[] { ".prefab" };
			else if (type == typeof(TextAsset)) exts = new[] { ".json", ".txt", ".bytes" };
			else if (type == typeof(Sprite)) exts = new[] { ".png", ".jpg" };
			else if (type == typeof(AudioClip)) exts = new[] { ".wav", ".mp3", ".ogg" };
			else exts = new[] { ".prefab", ".png", ".jpg", ".wav", ".mp3", ".ogg", ".json", ".txt", ".bytes" };
			foreach (string ext in exts)
			{
				string path = FindFile(Path.Combine(folder, name + ext));
				if (path != null) return LoadFile(path, type);
			}
			return null;
		}

		// Asset names are not case-sensitive in a bundle.
		static string FindFile(string path)
		{
			if (File.Exists(path)) return path;
			string dir = Path.GetDirectoryName(path);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir))
				if (string.Equals(Path.GetFileName(f), Path.GetFileName(path), StringComparison.OrdinalIgnoreCase)) return f;
			return null;
		}

		internal static Object LoadFile(string path, Type type)
		{
			string file = FindFile(path);
			if (file == null) { Debug.LogError("Asset file not found: " + path); return null; }
			string name = Path.GetFileNameWithoutExtension(file);
			Object o;
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".prefab": o = LoadTemplate(file); break;
				case ".png": case ".jpg": o = LoadSprite(file, name); break;
				// An audio file gives an empty clip of zero samples named after the file, while
				// Unity imports the decoded audio with its real length and channels.
				case ".wav": case ".mp3": case ".ogg": o = AudioClip.Create(name, 0, 1, 44100, false); break;
				default: o = new TextAsset(File.ReadAllBytes(file)) { name = name }; break;
			}
			if (o is GameObject && typeof(Component).IsAssignableFrom(type)) return ((GameObject)o).GetComponent(type);
			return type.IsInstanceOfType(o) ? o : null;
		}

		// A sprite's size comes from the PNG header, else 1 x 1 px, at 100 pixels a unit.
		static Sprite LoadSprite(string file, string name)
		{
			int w = 1, h = 1;
			byte[] head = new byte[24];
			int n;
			using (FileStream f = File.OpenRead(file)) n = f.Read(head, 0, 24);
			// Only a PNG header sets the size, so a JPG always comes out 1 by 1 pixel, where Unity
			// imports its real dimensions.
			if (n == 24 && head[1] == 'P' && head[2] == 'N' && head[3] == 'G')
			{
				w = head[16] << 24 | head[17] << 16 | head[18] << 8 | head[19];
				h = head[20] << 24 | head[21] << 16 | head[22] << 8 | head[23];
			}
			Texture2D texture = new Texture2D(w, h);
			texture.name = name;
			Sprite sprite = Sprite.Create(texture, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 100f);
			sprite.name = name;
			return sprite;
		}

		// A prefab file gives a template: never woken, not part of the scene; one per file.
		static GameObject LoadTemplate(string file)
		{
			string full = Path.GetFullPath(file);
			GameObject root;
			if (s_templates.TryGetValue(full, out root)) return root;
			Context ctx = new Context { baseDir = Path.GetDirectoryName(full) };
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(full)))
			{
				root = BuildTree(doc.RootElement, null, ctx);
				s_templates[full] = root;
				ApplyFields(ctx);
			}
			return root;
		}

		// ---- the host's fixtures ----

		internal static List<GameObject> Build(string json, bool scene)
		{
			Context ctx = new Context { baseDir = AppContext.BaseDirectory, scene = scene };
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				if (scene)
					foreach (JsonElement e in doc.RootElement.EnumerateArray()) BuildTree(e, null, ctx);
				else
					BuildTree(doc.RootElement, null, ctx);
				ApplyFields(ctx);
			}
			Engine.MakeLive(ctx.roots);
			return ctx.roots;
		}

		// ---- building ----

		static GameObject BuildTree(JsonElement e, Transform parent, Context ctx)
		{
			JsonElement v;
			GameObject go = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : "GameObject", true, typeof(Transform));
			if (parent == null) ctx.roots.Add(go);
			else
			{
				go.m_transform.m_parent = parent;
				parent.m_children.Add(go.m_transform);
			}
			if (e.TryGetProperty("active", out v)) go.m_activeSelf = v.GetBoolean();
			if (e.TryGetProperty("tag", out v)) go.tag = v.GetString();
			if (e.TryGetProperty("layer", out v)) go.layer = v.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(v.GetString()) : v.GetInt32();
			if (e.TryGetProperty("components", out v))
				foreach (JsonElement c in v.EnumerateArray())
				{
					string typeName = c.GetProperty("type").GetString();
					Type type = FindType(typeName);
					if (type == null) { Debug.LogError("Prefab: unknown component type " + typeName); continue; }
					// A component that RequireComponent already added is the one listed.
					Component comp = go.m_components.Find(x => x.GetType() == type && !ctx.claimed.Contains(x)) ?? go.AddComponent(type);
					ctx.claimed.Add(comp);
					ctx.pending.Add(new KeyValuePair<Component, JsonElement>(comp, c.Clone()));
				}
			if (e.TryGetProperty("children", out v))
				foreach (JsonElement c in v.EnumerateArray()) BuildTree(c, go.m_transform, ctx);
			return go;
		}

		static void ApplyFields(Context ctx)
		{
			foreach (KeyValuePair<Component, JsonElement> p in ctx.pending)
			{
				Component c = p.Key is Transform ? p.Key.gameObject.transform : p.Key;
				foreach (JsonProperty prop in p.Value.EnumerateObject())
					if (prop.Name != "type") SetMember(c, prop.Name, prop.Value, ctx);
			}
		}

		static void SetMember(object target, string name, JsonElement value, Context ctx)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, kMembers);
				if (f != null)
				{
					f.SetValue(target, Convert(value, f.FieldType, f.GetValue(target), ctx));
					return;
				}
				PropertyInfo p = t.GetProperty(name, kMembers);
				if (p != null)
				{
					object current = p.CanRead ? p.GetValue(target) : null;
					object v = Convert(value, p.PropertyType, current, ctx);
					if (p.CanWrite) p.SetValue(target, v);
					else if (!ReferenceEquals(v, current)) Debug.LogError("Prefab: " + name + " is read-only on " + target.GetType().Name);
					return;
				}
			}
			Debug.LogError("Prefab: no member " + name + " on " + target.GetType().Name);
		}

		static object Convert(JsonElement e, Type type, object current, Context ctx)
		{
			if (typeof(UnityEventBase).IsAssignableFrom(type))
			{
				UnityEventBase ev = (UnityEventBase)(current ?? Activator.CreateInstance(type, true));
				foreach (JsonElement call in e.EnumerateArray())
					ev.AddPersistentListener(FindPath(call.GetProperty("target").GetString(), ctx), call.GetProperty("method").GetString());
				return ev;
			}
			if (e.ValueKind == JsonValueKind.Null) return type.IsValueType ? current : null;
			if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (type == typeof(bool)) return e.GetBoolean();
			if (type.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(type, e.GetString(), true) : Enum.ToObject(type, e.GetInt64());
			if (type.IsPrimitive) return System.Convert.ChangeType(e.GetDouble(), type, CultureInfo.InvariantCulture);
			if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Quaternion) || type == typeof(Color) || type == typeof(Rect))
			{
				List<float> f = new List<float>();
				foreach (JsonElement x in e.EnumerateArray()) f.Add(x.GetSingle());
				while (f.Count < 3) f.Add(0f);
				if (type == typeof(Vector2)) return new Vector2(f[0], f[1]);
				if (type == typeof(Vector3)) return new Vector3(f[0], f[1], f[2]);
				if (type == typeof(Quaternion)) return f.Count > 3 ? new Quaternion(f[0], f[1], f[2], f[3]) : Quaternion.Euler(f[0], f[1], f[2]);
				if (type == typeof(Color)) return new Color(f[0], f[1], f[2], f.Count > 3 ? f[3] : 1f);
				return new Rect(f[0], f[1], f[2], f.Count > 3 ? f[3] : 0f);
			}
			if (typeof(Object).IsAssignableFrom(type)) return Reference(e.GetString(), type, ctx);
			if (type.IsArray)
			{
				Array a = Array.CreateInstance(type.GetElementType(), e.GetArrayLength());
				int i = 0;
				foreach (JsonElement x in e.EnumerateArray()) a.SetValue(Convert(x, type.GetElementType(), null, ctx), i++);
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement x in e.EnumerateArray()) list.Add(Convert(x, type.GetGenericArguments()[0], null, ctx));
				return list;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				IDictionary dict = (IDictionary)(current ?? Activator.CreateInstance(type));
				foreach (JsonProperty x in e.EnumerateObject()) dict[x.Name] = Convert(x.Value, type.GetGenericArguments()[1], null, ctx);
				return dict;
			}
			if (e.ValueKind == JsonValueKind.Object)
			{
				object o = current ?? Activator.CreateInstance(type, true);
				foreach (JsonProperty x in e.EnumerateObject()) SetMember(o, x.Name, x.Value, ctx);
				return o;
			}
			Debug.LogError("Prefab: can't read " + e.GetRawText() + " as " + type.Name);
			return current;
		}

		// "@file" is an asset relative to the loading file; anything else a path to an object of the tree.
		static Object Reference(string s, Type type, Context ctx)
		{
			if (s.StartsWith("@")) return LoadFile(Path.Combine(ctx.baseDir, s.Substring(1)), type);
			GameObject go = FindPath(s, ctx);
			if (go == null) return null;
			if (type == typeof(GameObject) || type == typeof(Object)) return go;
			Object c = typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
			if (c == null) Debug.LogError("Prefab: no " + type.Name + " on " + s);
			return c;
		}

		// In a prefab "" is the root and "A/B" a descendant; in a scene fixture a path starts at a root's name.
		static GameObject FindPath(string path, Context ctx)
		{
			Transform found = null;
			if (!ctx.scene) found = path == "" ? ctx.roots[0].transform : ctx.roots[0].transform.Find(path);
			else
			{
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				GameObject root = ctx.roots.Find(r => r.name == rootName);
				if (root != null) found = slash < 0 ? root.transform : root.transform.Find(path.Substring(slash + 1));
				else { GameObject live = GameObject.Find(path); found = live != null ? live.transform : null; }
			}
			if (found == null) Debug.LogError("Prefab: no object at path '" + path + "'");
			return found != null ? found.gameObject : null;
		}

		// Simple names are looked up in every assembly that can hold components, UnityEngine first.
		static Type FindType(string name)
		{
			Type found;
			if (s_types.TryGetValue(name, out found)) return found;
			if (!s_referencesLoaded)
			{
				s_referencesLoaded = true;
				// The game's and plug-ins' assemblies may not be loaded yet: load the host's folder.
				foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
					try { Assembly.Load(AssemblyName.GetAssemblyName(dll)); } catch (Exception) { }
			}
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (!CanHoldComponents(a)) continue;
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException ex) { types = ex.Types; }
				foreach (Type t in types)
				{
					if (t == null || !typeof(Component).IsAssignableFrom(t) || (t.FullName != name && t.Name != name)) continue;
					if (t.FullName == name || a == typeof(Object).Assembly) { found = t; break; }
					if (found == null) found = t;
				}
				if (found != null && (found.FullName == name || found.Assembly == typeof(Object).Assembly)) break;
			}
			if (found != null) s_types[name] = found;
			return found;
		}

		static bool CanHoldComponents(Assembly a)
		{
			if (a == typeof(Object).Assembly) return true;
			foreach (AssemblyName r in a.GetReferencedAssemblies())
				if (r.Name == "UnityEngine") return true;
			return false;
		}
	}
}
