/*
 * Every half second, starting one second after it is enabled, hides children that are outside the
 * camera view, and returns the whole object to the pool once no child is inside the view.
 */
using UnityEngine;

/// <summary>
/// 箱子销毁
/// </summary>
public class DestroyBoxController : MonoBehaviour 
{

	void OnEnable()
	{
		InvokeRepeating("DestroyGameObject", 1.0f, 0.5f);
	}

	void OnDisable()
	{
		// Stops the repeat on disable, so an object taken from the pool again starts a fresh timer
		// in OnEnable.
		CancelInvoke("DestroyGameObject");
	}
	
	void DestroyGameObject()
	{
		bool bRecycle = true;
		Rect viewRect = CameraRect.GetInstance().cameraViewRect;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (!viewRect.Contains(child.position)) // 背景超出摄像机视图
			{
				child.gameObject.SetActive(false);
			}
			else
			{
				bRecycle = false;
			}
		}
		if (bRecycle)
		{
			PoolManager.GetInstance().Destroy(gameObject);
		}
	}
}
