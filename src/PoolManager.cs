/*
 * Reuses GameObjects per prefab name instead of creating and destroying them, keeping each pool's
 * instance list within a maximum and minimum count. Instantiate finds or creates the pool for the
 * prefab's name and reactivates an inactive instance. When the pool is full it recycles the least
 * recently used instance instead; otherwise it clones the prefab under the manager's transform.
 * The Destroy overloads only reparent and deactivate objects, so later Instantiate calls can reuse
 * them. Limits from Setting apply only if it runs before the prefab's pool exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour
{

	private class GameObjectInstance
	{
		public GameObject gameObject { get; set; }
		public float lastUsedTime { get; set; }
	}
	private class PrefabPool
	{
		public string prefabName { get; set; }
		public int maxAmount { get; set; } //池物件數量上限
		public int minAmount { get; set; } //池物件數量下限
		public List<GameObjectInstance> instances { get; set; } //使用列表儲存池物件，個數控制在位置上、下限值之間，減少實體化與銷毀(Instantiate、Destroy)次數，提升效能
	}



	private Dictionary<string, PrefabPool> m_pools = new Dictionary<string, PrefabPool>();


	private static PoolManager s_instance = null;
	/// <summary>
	/// Creates a host GameObject with this component on the first call, then returns that same
	/// instance.
	/// </summary>
	public static PoolManager GetInstance()
	{
		if (s_instance == null) //建立池管理器[PoolManager]
		{
			GameObject go = new GameObject("[PoolManager]");
			s_instance = go.AddComponent<PoolManager>();
		}
		return s_instance;
	}

	//控制物件數量
	void ControlInstanceNum()
    {
		//物件數量到達上限時
		//尋找池物件是否有Active為否、可銷毀的物件，數量直到下限值
		//將Active為否、將銷毀的物件，從列表中移除，減少消耗效能的實體化行為
		foreach (KeyValuePair<string, PrefabPool> pair in m_pools)
		{
			if (pair.Value.instances.Count >= pair.Value.maxAmount)
			{
				List<GameObjectInstance> del_list = new List<GameObjectInstance>();
				// With the default limits of 25 and 5, up to 20 inactive instances are removed
				// once the pool holds 25.
				int num = pair.Value.maxAmount - pair.Value.minAmount; //尚可刪除的物件數量
				for (int i = 0; i < pair.Value.instances.Count; ++i)
				{
					if (pair.Value.instances[i].gameObject.activeSelf == false && del_list.Count < num)
						del_list.Add(pair.Value.instances[i]);
				}
				for (int i = 0; i < del_list.Count; ++i)
				{
					Destroy(del_list[i].gameObject);
					pair.Value.instances.Remove(del_list[i]);
				}
			}
		}
	}


	//[設定池物件數量上、下限]
	public void Setting(string prefabName, int maxAmount, int minAmount)
	{
		PrefabPool pool = null;
		//如果池裡已有，保留原有設定
		if (m_pools.TryGetValue(prefabName, out pool))
			return;

		//否則設定物件上、下限
		pool = new PrefabPool()
		{
			prefabName = prefabName,
			maxAmount = maxAmount,
			minAmount = minAmount,
			instances = new List<GameObjectInstance>()
		};
		// The lookup above guarantees the key is absent, so Add cannot throw here.
		m_pools.Add(prefabName, pool);
	}



	//[由預置物件實體化池物件]
	public GameObject Instantiate(Object prefab)
	{
		if (prefab == null)
			return null;

		PrefabPool pool = null;

		//如果池裡沒有此物件，預設設定池物件數量上、下限
		if (m_pools.TryGetValue(prefab.name, out pool) == false)
		{
			// Pools are keyed only by name, so different prefabs with the same name share one
			// pool.
			pool = DefaultSettingForPool(prefab.name);
			m_pools.Add(prefab.name, pool);
		}

		GameObjectInstance lastUsedInstance = null;
		GameObject gameObject = null;
		//尋找池物件是否有Active為否的物件，可再次使用
		for (int i = 0; i < pool.instances.Count; ++i)
		{
			GameObjectInstance instance = pool.instances[i];
			if (instance.gameObject.activeSelf == false)
			{
				instance.lastUsedTime = Time.realtimeSinceStartup;
				gameObject = instance.gameObject;
				break;
			}
			// Tracks the oldest lastUsedTime among active instances seen before an inactive one is
			// found.
			if (lastUsedInstance == null || lastUsedInstance.lastUsedTime > instance.lastUsedTime)
			{
				lastUsedInstance = instance;
			}
		}
		//池中沒有閒置物件，最久未使用的物件再利用
		if (gameObject == null && lastUsedInstance != null && pool.instances.Count >= pool.maxAmount)
		{
			// Reached only when no inactive instance exists and the pool is at its maximum, so the
			// oldest active object is taken over.
			lastUsedInstance.lastUsedTime = Time.realtimeSinceStartup;
			gameObject = lastUsedInstance.gameObject;
		}


		//Active為否的物件存在，可再次使用
		if (gameObject != null) 
			gameObject.SetActive(true);

		//Active為否的物件不存在，且數量未超過池物件上限值，實體化物件
		else if (pool.instances.Count < pool.maxAmount) 
		{
			gameObject = Object.Instantiate(prefab) as GameObject;
			gameObject.transform.SetParent(this.transform);
			GameObjectInstance newInstance = new GameObjectInstance();
			newInstance.gameObject = gameObject;
			newInstance.lastUsedTime = Time.realtimeSinceStartup;
			pool.instances.Add(newInstance);
		}
		// Null if the prefab was null, or if maxAmount is zero or less and the pool is empty.
		return gameObject;
	}


	//[隱藏】池物件
	public void Destroy(GameObject gameObject)
	{
		// Works on any GameObject, pooled or not, moving it under the manager before hiding it.
		if (gameObject.transform.parent != this.transform)
		{
			gameObject.transform.SetParent(this.transform);
		}
		gameObject.SetActive(false);
	}


	//[隱藏】池物件
	public void Destroy(GameObject gameObject, float seconds)
	{
		StartCoroutine(DoDestroyAfterSeconds(gameObject, seconds));
	}
	IEnumerator DoDestroyAfterSeconds(GameObject gameObject, float seconds)
	{
		while (seconds > 0f)
		{
			yield return null;
			// Ends early if the object is already inactive in the hierarchy, so the timer does not
			// hide it again.
			if (!gameObject.activeInHierarchy)
				yield break;
			// Uses scaled frame time, so Time.timeScale stretches this delay, unlike the real time
			// used for recycling order.
			seconds -= Time.deltaTime;
		}
		if (gameObject.transform.parent != this.transform)
		{
			gameObject.transform.SetParent(this.transform);
		}
		gameObject.SetActive(false);
	}



	//設定池預設值
	private PrefabPool DefaultSettingForPool(string prefabName)
	{
		return new PrefabPool()
		{
			prefabName = prefabName,
			maxAmount = 25,
			minAmount = 5,
			instances = new List<GameObjectInstance>()
		};
	}
}
