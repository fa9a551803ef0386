/*
 * Forces a garbage collection every 5 seconds and unloads unused assets every 2 seconds, each
 * starting after one interval. Both methods are invoked by name.
 */
using UnityEngine;

public class PerformanceManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
        InvokeRepeating("AutoGarbageCollect", 5.0f, 5.0f);
        InvokeRepeating("AutoReleaseUnuseAssetBundle", 2.0f, 2.0f);
    }

    void AutoGarbageCollect()
    {
        System.GC.Collect();
    }

    void AutoReleaseUnuseAssetBundle()
    {
        Resources.UnloadUnusedAssets();
    }
}
