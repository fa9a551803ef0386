/*
 * Drives the login screen: an automatic login is tried in Start, and its failure path activates
 * the three login buttons and their backgrounds. Each button starts a login whose result reaches
 * OnLoginCallback. On the status string "success" that method moves to the Loading scene;
 * otherwise it activates the buttons again. The same method is also registered by name as an
 * observer of MSDK_LOGIN_CALLBACK while the component is enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoginForTecentController : MonoBehaviour {
    private const float kBullentinMaxElapsedTime = 1.5f;
    [SerializeField]
    private Button m_qqLoginButton;
    [SerializeField]
    private Button m_wxLoginButton;
    [SerializeField]
    private Button m_guestLoginButton;
    [SerializeField]
    private Image m_qqLoginBg;
    [SerializeField]
    private Image m_wxLoginBg;
    [SerializeField]
    private Image m_guestLoginBg;
    [SerializeField]
    private Text m_tipLoading;
    [SerializeField]
    private Text m_version;
    // Use this for initialization
    void Awake()
    {
        m_qqLoginButton.onClick.AddListener(OnQQLoginButtonClicked);
        m_wxLoginButton.onClick.AddListener(OnWeChatLoginButtonClicked);
        m_guestLoginButton.onClick.AddListener(OnGuestLoginButtonClicked);
        // The label is "V" followed by whatever version string GetVersion returns.
        m_version.text = "V" + MSDKForAndroid.GetInstance().GetVersion();
    }
    void Start () {
        // GetInt returns 0 for a missing key, so the reminder runs on the first start only;
        // storing 1 skips it on later starts.
        if(PlayerPrefs.GetInt("AloneRemind") == 0)
        {
             MSDKForAndroid.GetInstance().AloneRemind();
                PlayerPrefs.SetInt("AloneRemind", 1);
        }   
        m_tipLoading.gameObject.SetActive(false);
        // SetToLoginScene gets "0" when auto login succeeds and "1" when it fails, before the
        // screen either leaves or shows the buttons.
        MSDKForAndroid.GetInstance().AutoLogin((status) => {
            if (status.Equals("success"))
            {
                MSDKForAndroid.GetInstance().SetToLoginScene("0");
                SceneManager.LoadScene("Loading"); 
            }else
            {
                MSDKForAndroid.GetInstance().SetToLoginScene("1");
                m_qqLoginButton.gameObject.SetActive(true);
                m_wxLoginButton.gameObject.SetActive(true);
                m_guestLoginButton.gameObject.SetActive(true);
                m_qqLoginBg.gameObject.SetActive(true);
                m_wxLoginBg.gameObject.SetActive(true);
                m_guestLoginBg.gameObject.SetActive(true);
            }
        });
    }
    void OnEnable()
    {
        // Paired with the removal in OnDisable, so the notification reaches this method by name
        // only while the component is enabled.
        NotificationCenter.GetNotifictionCenter().AddObserver("MSDK_LOGIN_CALLBACK", this, "OnLoginCallback");
    }

    void OnDisable()
    {
        NotificationCenter.GetNotifictionCenter().RemoveObserver("MSDK_LOGIN_CALLBACK", this, "OnLoginCallback");
    }
    void OnQQLoginButtonClicked()
    {
        MSDKForAndroid.GetInstance().LoginQQ(OnLoginCallback); 
    }

    void OnWeChatLoginButtonClicked()
    {
        MSDKForAndroid.GetInstance().LoginWeChat(OnLoginCallback);
    }
    void OnGuestLoginButtonClicked()
    {
        MSDKForAndroid.GetInstance().LoginGuest(OnLoginCallback);
    }
    public void OnLoginCallback(string status)
    {
        // Unlike the auto login callback, a failure here does not call SetToLoginScene; it only
        // reactivates the buttons and backgrounds.
        if (status.Equals("success"))
        {
            MSDKForAndroid.GetInstance().SetToLoginScene("0");
            SceneManager.LoadScene("Loading");
            
        }
        else
        {
            m_qqLoginButton.gameObject.SetActive(true);
                m_wxLoginButton.gameObject.SetActive(true);
                m_guestLoginButton.gameObject.SetActive(true);
                m_qqLoginBg.gameObject.SetActive(true);
                m_wxLoginBg.gameObject.SetActive(true);
                m_guestLoginBg.gameObject.SetActive(true);
           
        }   
    }
}
