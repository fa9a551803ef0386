using UnityEngine;

/// <summary>
/// One instance of T on a GameObject named after T, made on first use.
/// </summary>
public class SingletonMono<T> : MonoBehaviour where T : SingletonMono<T>
{
	private static T s_instance = null;

	public static T GetInstance()
	{
		if (s_instance == null)
		{
			new GameObject(typeof(T).Name).AddComponent<T>();
		}
		return s_instance;
	}

	protected virtual void Awake()
	{
		s_instance = (T)this;
		if (isGlobalScope)
		{
			DontDestroyOnLoad(gameObject);
		}
	}

	/// <summary>
	/// True keeps the instance across scenes.
	/// </summary>
	protected virtual bool isGlobalScope
	{
		get { return false; }
	}
}
