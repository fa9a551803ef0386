/*
 * Prepares the race scene on load: it picks vehicle 1 when none is selected, restores normal time
 * speed, loads the CopySetup UI and sets up the "BombPieces" pool. On teardown it clears the
 * particle and music caches.
 */
using UnityEngine;

/// <summary>
/// 比赛场景控制器
/// </summary>
public class CopySetupController : MonoBehaviour 
{
	/// <summary>
	/// 初始化
	/// </summary>
	void Awake()
	{
		if (DataManager.GetInstance().garage.selectedVehicleId == 0)
		{
			DataManager.GetInstance().garage.selectedVehicleId = 1;
		}
		if (Time.timeScale != 1.0f)
		{
			Time.timeScale = 1.0f;
		}
		AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "CopySetup");
		PoolManager.GetInstance().Setting("BombPieces", 3, 2);
	}

	void OnDestroy()
	{
		AssetLoader.ClearCache(AssetFamily.Particles);
		AssetLoader.ClearCache(AssetFamily.Musics);
	}
}
