/*
 * Offers two WeChat share targets for an image file. Each button passes the sharePath set by the
 * opener unchanged to MSDKForAndroid, and the close button destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareToWeChatDialogController : ViewController
{
	[SerializeField]
	private Button m_shareToFriendBtn;

	[SerializeField]
	private Button m_shareToFriendCenterBtn;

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
    void Start()
    {
        m_shareToFriendBtn.onClick.AddListener(OnShareToFriendButtonClicked);
        m_shareToFriendCenterBtn.onClick.AddListener(OnShareToFrendCenterButtonClicked);
        m_closeBtn.onClick.AddListener(OnCloseButtonClicked);
    }

    private void OnCloseButtonClicked()
    {
        DestroySelf();
    }

    private void OnShareToFriendButtonClicked()
    {
        SingletonMono<MSDKForAndroid>.GetInstance().ShareToWeChatFriend(sharePath);
    }

    private void OnShareToFrendCenterButtonClicked()
    {
        SingletonMono<MSDKForAndroid>.GetInstance().ShareToWeChatFriendsCenter(sharePath);
    }
}
