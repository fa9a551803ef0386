/*
 * In-game system menu with resume, restart, sound, mode select, contact and logout actions. Resume
 * raises onMenuClick with Resume, then destroys the menu. Restart asks for confirmation and on Yes
 * resets the save and loads the Map scene. Sound, mode and contact open their own dialogs
 * stretched over the object named "Canvas", and this menu stays open behind them. Logout signs out
 * through MSDKForAndroid and loads the LoginForTencent scene.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SystemDialogForTecentController : ViewController
{
    public enum SystemSetType
    {
        Resume,
        Restart,
        Localization,
        ExitTecent,
        Contact
    }

    public class SystemSetEvent : UnityEvent<SystemSetType>
    {
    }

    private Transform m_background;

    [SerializeField]
    private Button m_resumeButton;

    [SerializeField]
    private Button m_restartButton;

    [SerializeField]
    private Button m_modeButton;

    [SerializeField]
    private Button m_exitTecentButton;

    [SerializeField]
    private Button m_contactButton;

    [SerializeField]
    private Button m_soundButton;

    /// <summary>
    /// The event is created at field initialisation, so callers can subscribe right after
    /// instantiating the prefab, before Start runs.
    /// </summary>
    private SystemSetEvent m_event = new SystemSetEvent();
    public SystemSetEvent onMenuClick
    {
        get
        {
            return m_event;
        }
    }

    void Start()
    {
        m_background = transform.FindChild("Background");
        m_resumeButton.onClick.AddListener(OnResumeButtonClicked);
        m_restartButton.onClick.AddListener(OnRestartButtonClicked);
        m_exitTecentButton.onClick.AddListener(OnExitTecentButtonClicked);
        m_contactButton.onClick.AddListener(OnThanksButtonClicked);
        m_soundButton.onClick.AddListener(OnSoundButtonClicked);
        m_modeButton.onClick.AddListener(OnModelButtonClicked);
    }
    private void OnResumeButtonClicked()
    {
        if (m_event != null)
        {
            // The event is raised before DestroySelf, so listeners run while this menu still
            // exists.
            m_event.Invoke(SystemSetType.Resume);
        }
        DestroySelf();
    }

    private void OnRestartButtonClicked()
    {
        GameObject gameObject = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "MessageBox");
        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
        // The dialog is parented by looking up an active object named "Canvas", not by canvas type
        // as the other dialogs do.
        rectTransform.SetParent(GameObject.Find("Canvas").transform);
        rectTransform.localScale = Vector3.one;
        rectTransform.anchoredPosition3D = Vector3.zero;
        rectTransform.offsetMax = Vector2.zero;
        rectTransform.offsetMin = Vector2.zero;
        MessageBoxController controller = gameObject.GetComponent<MessageBoxController>();
        // Localized text 41 is the restart confirmation shown in the box.
        controller.content = Localization.GetInstance().GetText(41);
        controller.onClick.AddListener(OnMessageBoxButtonClicked);
    }

    private void OnLocalizationButtonClicked()
    {
        GameObject gameObject = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "LocalizationDialog");
        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
        rectTransform.SetParent(GameObject.Find("Canvas").transform);
        rectTransform.localScale = Vector3.one;
        rectTransform.anchoredPosition3D = Vector3.zero;
        rectTransform.offsetMax = Vector2.zero;
        rectTransform.offsetMin = Vector2.zero;
        LocalizationDialogController controller = gameObject.GetComponent<LocalizationDialogController>();
        controller.onClick.AddListener(OnInformationPanelButtonClicked);
    }

    private void OnExitTecentButtonClicked()
    {
        // The SDK sign-out happens before the scene change, so the login scene starts signed out.
        SingletonMono<MSDKForAndroid>.GetInstance().Loginout();
        SceneManager.LoadScene("LoginForTencent");
    }

    private void OnSoundButtonClicked()
    {
        GameObject gameObject = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "SoundOnOffDialog");
        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
        rectTransform.SetParent(GameObject.Find("Canvas").transform);
        rectTransform.localScale = Vector3.one;
        rectTransform.anchoredPosition3D = Vector3.zero;
        rectTransform.offsetMax = Vector2.zero;
        // No listener is attached, so the sound dialog closes itself with its own quit button.
        rectTransform.offsetMin = Vector2.zero;
    }
    private void OnModelButtonClicked()
    {
        GameObject gameObject = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "ModelSelectDialog");
        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
        rectTransform.SetParent(GameObject.Find("Canvas").transform);
        rectTransform.localScale = Vector3.one;
        rectTransform.anchoredPosition3D = Vector3.zero;
        rectTransform.offsetMax = Vector2.zero;
        rectTransform.offsetMin = Vector2.zero;
    }
    private void OnThanksButtonClicked()
    {
        GameObject gameObject = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "Thank");
        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
        rectTransform.SetParent(GameObject.Find("Canvas").transform);
        rectTransform.localScale = Vector3.one;
        rectTransform.anchoredPosition3D = Vector3.zero;
        rectTransform.offsetMax = Vector2.zero;
        rectTransform.offsetMin = Vector2.zero;
    }

    private void OnMessageBoxButtonClicked(MessageBoxController.ButtonType type)
    {
        if (type == MessageBoxController.ButtonType.Yes)
        {
            // The save is reset before the Map scene loads, so the map starts from fresh data.
            DataManager.GetInstance().ResetSave();
            AssetLoader.LoadScene(AssetFamily.Scenes, "Map");
        }
    }

    private void OnInformationPanelButtonClicked(LocalizationDialogController.ButtonType type)
    {

    }
}
