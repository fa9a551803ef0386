using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public enum AssetFamily
{
	Config,
	Musics,
	AudioMixers,
	PrefabUI,
	PrefabVehicle,
	PrefabCopy,
	Particles,
	ImageUI,
	ImageVehicle,
	ImageBackground,
	Scenes,
	SceneRoads
}

/// <summary>
/// Loads assets from one bundle per family (a folder of StreamingAssets) and caches them by name.
/// A bundle is opened by LoadAssetBundle or on first use; a family without a folder is an empty bundle.
/// </summary>
public static class AssetLoader
{
	private static readonly string[] s_folderNames = {
		"config", "musics", "audio_mixers", "prefab_ui", "prefab_vehicle", "prefab_copy",
		"particles", "image_ui", "image_vehicle", "image_background", "scenes", "scene_roads"
	};

	private static Dictionary<AssetFamily, AssetBundle> s_bundles = new Dictionary<AssetFamily, AssetBundle>();
	private static Dictionary<AssetFamily, Dictionary<string, Object>> s_caches = new Dictionary<AssetFamily, Dictionary<string, Object>>();

	public static IEnumerator Initialize()
	{
		foreach (AssetFamily family in new List<AssetFamily>(s_bundles.Keys))
		{
			UnloadAssetBundle(family);
		}
		s_caches.Clear();
		yield break;
	}

	public static IEnumerator LoadAssetBundle(AssetFamily family)
	{
		GetAssetBundle(family);
		yield break;
	}

	public static void UnloadAssetBundle(AssetFamily family)
	{
		AssetBundle bundle;
		if (s_bundles.TryGetValue(family, out bundle))
		{
			if (bundle != null)
			{
				bundle.Unload(false);
			}
			s_bundles.Remove(family);
		}
	}

	public static void ClearCache(AssetFamily family)
	{
		s_caches.Remove(family);
	}

	/// <summary>
	/// A new instance of the family's prefab, or null when there is none.
	/// </summary>
	public static GameObject LoadGameObject(AssetFamily family, string name)
	{
		GameObject prefab = LoadObjectFromCacheOrAssetBundle<GameObject>(family, name);
		if (prefab == null)
		{
			return null;
		}
		return (GameObject)Object.Instantiate(prefab);
	}

	public static T LoadObjectFromCacheOrAssetBundle<T>(AssetFamily family, string name) where T : Object
	{
		if (name == null)
		{
			return null;
		}

		Dictionary<string, Object> cache;
		if (!s_caches.TryGetValue(family, out cache))
		{
			cache = new Dictionary<string, Object>();
			s_caches[family] = cache;
		}

		Object asset;
		if (!cache.TryGetValue(name, out asset) || asset == null)
		{
			AssetBundle bundle = GetAssetBundle(family);
			asset = bundle != null ? bundle.LoadAsset<T>(name) : null;
			if (asset == null)
			{
				Debug.LogErrorFormat("Asset '{0}' not found in {1}", name, family);
				return null;
			}
			cache[name] = asset;
		}
		return asset as T;
	}

	public static Sprite LoadSprite(AssetFamily family, string name)
	{
		return LoadObjectFromCacheOrAssetBundle<Sprite>(family, name);
	}

	/// <summary>
	/// A sprite of a sheet: the sheet is a sub-folder of the family's bundle.
	/// </summary>
	public static Sprite LoadSpriteFromSpriteSheet(AssetFamily family, string sheetName, string name)
	{
		return LoadObjectFromCacheOrAssetBundle<Sprite>(family, sheetName + "/" + name);
	}

	public static TextAsset LoadTextAsset(AssetFamily family, string name)
	{
		return LoadObjectFromCacheOrAssetBundle<TextAsset>(family, name);
	}

	public static void LoadScene(AssetFamily family, string name)
	{
		SceneManager.LoadScene(name);
	}

	private static AssetBundle GetAssetBundle(AssetFamily family)
	{
		AssetBundle bundle;
		if (!s_bundles.TryGetValue(family, out bundle))
		{
			bundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, s_folderNames[(int)family]));
			s_bundles[family] = bundle;
		}
		return bundle;
	}
}
