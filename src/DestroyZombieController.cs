/*
 * Every half second, starting one second after it is enabled, hides children that are outside the
 * camera view. It also returns their pooled "Bleeding" child and, for children named "body", the
 * "juzi8" child. The whole object goes back to the pool once no child is inside the view.
 */
using UnityEngine;

/// <summary>
/// 僵尸销毁
/// </summary>
public class DestroyZombieController : MonoBehaviour 
{
	/// <summary>
	/// 初始化
	/// </summary>
	void OnEnable()
	{
		InvokeRepeating("DestroyGameObject", 1.0f, 0.5f);
	}
	
	void OnDisable()
	{
		CancelInvoke("DestroyGameObject");
	}
	
	/// <summary>
	/// 销毁
	/// </summary>
	void DestroyGameObject()
	{
		bool bRecycle = true;
		Rect viewRect = CameraRect.GetInstance().cameraViewRect;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (!viewRect.Contains(child.position)) // 背景超出摄像机视图
			{
				// Pooled attachments are returned before the child is hidden, so they do not stay
				// parented to an inactive object.
				Transform bleeding = child.Find("Bleeding");
				if (bleeding != null)
				{
					PoolManager.GetInstance().Destroy(bleeding.gameObject);
				}
				child.gameObject.SetActive(false);
				if (child.name.Equals("body")) // 僵尸
				{
					Transform birds = child.Find("juzi8");
					if (birds != null)
					{
						PoolManager.GetInstance().Destroy(birds.gameObject);
					}
				}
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
