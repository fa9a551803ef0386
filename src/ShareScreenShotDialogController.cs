/*
 * Shows a captured screenshot in a dialog and, when share is pressed, writes it as a JPEG under
 * the persistent data path and opens a share dialog for the current platform. Start reads the
 * platform string from MSDKForAndroid. A value of "qq" opens the QQ dialog and "wx" opens the
 * WeChat dialog. Any other value saves the file but opens nothing. SetScreenShot supplies the
 * sprite that the share handler encodes, so it must be called before share is pressed.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;
using System;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class ShareScreenShotDialogController : ViewController
{
    [SerializeField]
    private Button m_shareButton;

    [SerializeField]
    private Button m_closeButton;

    [SerializeField]
    private Image m_screenShot;

	/// <summary>
	/// Stays "unknown" until Start replaces it, and neither branch in the share handler matches
	/// that value.
	/// </summary>
	private string m_platform = "unknown";

    // Use this for initialization
    void Start()
    {
		m_platform = SingletonMono<MSDKForAndroid> .GetInstance().GetCurrentPlatform();
        m_shareButton.onClick.AddListener(OnShareButtonClicked);
        m_closeButton.onClick.AddListener(OnCloseButtonClicked);
    }

    private void OnShareButtonClicked()
    {
		//打开SharePanel
		if(m_screenShot != null)
		{
            // 保存图片到本地
			byte[] bytes = m_screenShot.sprite.texture.EncodeToJPG();
            // The file name is fixed, so each share overwrites the previous screenshot file.
            string path = Path.Combine(Application.persistentDataPath, "screenshot.jpg");
            File.WriteAllBytes(path, bytes);
			if(m_platform.Equals("qq"))
			{
	            GameObject gameObject = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "ShareToQQDialog");
	            RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
	            // The dialog is parented to the first Canvas found in the scene, and its offsets
	            // are zeroed so it covers its anchors' area there.
	            rectTransform.SetParent(UnityEngine.Object.FindObjectOfType<Canvas>().transform);
	            rectTransform.localScale = Vector3.one;
	            rectTransform.anchoredPosition3D = Vector3.zero;
	            rectTransform.offsetMax = Vector2.zero;
	            rectTransform.offsetMin = Vector2.zero;
				
				// 分享
	            ShareToQQDialogController controller = gameObject.GetComponent<ShareToQQDialogController>();
	            // The QQ dialog reads sharePath only when one of its buttons is clicked, so
	            // setting it right after loading is in time.
	            controller.sharePath = path;
			}
			else if(m_platform.Equals("wx"))
			{
	            GameObject gameObject = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "ShareToWeChatDialog"); 
	            RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
	            rectTransform.SetParent(UnityEngine.Object.FindObjectOfType<Canvas>().transform);
	            rectTransform.localScale = Vector3.one;
	            rectTransform.anchoredPosition3D = Vector3.zero;
	            rectTransform.offsetMax = Vector2.zero;
	            rectTransform.offsetMin = Vector2.zero;

				// 分享
	            ShareToWeChatDialogController controller = gameObject.GetComponent<ShareToWeChatDialogController>();	
	            // Same hand-off as the QQ branch: the WeChat dialog passes this path to the SDK on
	            // click.
	            controller.sharePath = path;
			}
		}
    }

    private void OnCloseButtonClicked()
    {
        DestroySelf();
    }

    public void SetScreenShot(Sprite sprite)
    {
        // Without the Image there is nowhere to show the sprite, and the share handler skips
        // saving.
        if (m_screenShot != null)
        {
            m_screenShot.sprite = sprite;
        }
    }
}
