// Stand-in for Unity's TextAsset, AssetBundle (a folder) and Resources (the output's Resources folder).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_bytes;
		internal TextAsset(byte[] bytes) { m_bytes = bytes; }
		public string text { get { return Encoding.UTF8.GetString(m_bytes); } }
		public override string ToString() { return text; }
	}

	public class AssetBundle : Object
	{
		string m_folder;

		// A bundle is a folder; null when it is missing.
		public static AssetBundle LoadFromFile(string path)
		{
			if (!Directory.Exists(path)) return null;
			return new AssetBundle { m_folder = path, m_name = Path.GetFileName(path) };
		}

		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
		public Object LoadAsset(string name, Type type) { return PrefabLoader.LoadNamed(m_folder, name, type); }
		/// <summary>
		/// An empty body: Unity's Unload frees the bundle, and with true also destroys the objects
		/// loaded from it.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public static class Resources
	{
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance) { return PrefabLoader.LoadNamed(Root, path, systemTypeInstance); }
		public static void UnloadUnusedAssets() { }
	}
}
