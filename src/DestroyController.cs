/*
 * Starting three seconds after Start, it destroys each child that is outside the camera view every
 * half second, and it destroys itself once no children remain.
 */
using UnityEngine;

/// <summary>
/// 灰尘销毁
/// </summary>
public class DestroyController : MonoBehaviour 
{
	/// <summary>
	/// 初始化
	/// </summary>
	void Start()
	{
		InvokeRepeating("DestroyGameObject", 3.0f, 0.5f);
	}
	/// <summary>
	/// 销毁
	/// </summary>
	void DestroyGameObject()
	{
		Rect viewRect = CameraRect.GetInstance().cameraViewRect;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (!viewRect.Contains(child.position)) // 背景超出摄像机视图
			{
				Destroy(child.gameObject);
			}
		}

		// Destroy takes effect at the end of the frame, so children removed in this pass still
		// count here, and the object goes away on a later pass.
		if (transform.childCount == 0)
		{
			Destroy(gameObject);
		}
	}
}
