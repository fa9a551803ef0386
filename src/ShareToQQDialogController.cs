/*
 * Offers two QQ share targets for an image file. Each button passes the sharePath set by the
 * opener unchanged to MSDKForAndroid, and the close button destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ShareToQQDialogController : ViewController
{
	[SerializeField]
	private Button m_shareToFriendBtn;

	[SerializeField]
	private Button m_shareToQzoneBtn;

	[SerializeField]
	private Button m_closeBtn;

	/// <summary>
	/// The screenshot dialog sets this right after instantiating the prefab. If nothing sets it,
	/// null is what the share calls receive.
	/// </summary>
	public string sharePath
	{
		get;
		set;
	}

	// Use this for initialization
	void Start ()
    {
        m_shareToFriendBtn.onClick.AddListener(OnShareToFriendButtonClicked);
        m_shareToQzoneBtn.onClick.AddListener(OnShareToQzoneButtonClicked);
        m_closeBtn.onClick.AddListener(OnCloseButtonClicked);
    }

    private void OnCloseButtonClicked()
    {
        DestroySelf();
    }

    private void OnShareToFriendButtonClicked()
    {
        SingletonMono<MSDKForAndroid>.GetInstance().ShareToQQFriend(sharePath);
    }

    private void OnShareToQzoneButtonClicked()
    {
        SingletonMono<MSDKForAndroid>.GetInstance().ShareToQQZone(sharePath);
    }
}
