/*
 * Lets the player pick a display language, and applies it only after a confirmation box. A
 * language button stores the choice and opens a message box. That box's Yes reply pushes the
 * choice into Localization, copies the resulting code into the config, reloads the config and
 * loads the Map scene. Quit raises onClick with Quit, then the dialog destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class LocalizationDialogController : ViewController
{
    public class InformationEvent : UnityEvent<ButtonType> { }

    public enum ButtonType
    {
        Quit = 1
    }

    /// <summary>
    /// Pending choice. Each language click overwrites it, and it is read only when the confirmation
    /// box answers Yes.
    /// </summary>
    GameDefine.LocalizationType m_localization;

    [SerializeField]
    Button m_quit;

    [SerializeField]
    Button m_chinese;

    [SerializeField]
    Button m_english;

    InformationEvent m_onClick = new InformationEvent();

    void Start()
    {
        m_quit.onClick.AddListener(OnQuiteButtonClicked);
        m_chinese.onClick.AddListener(OnChineseClicked);
        m_english.onClick.AddListener(OnEnglishClicked);
    }

    public InformationEvent onClick
    {
        get { return m_onClick; }
    }

    void OnQuiteButtonClicked()
    {
        m_onClick.Invoke(ButtonType.Quit);
        DestroySelf();
    }

    void OnChineseClicked()
    {
        m_localization = GameDefine.LocalizationType.Chinese;
        ShowMessageBox();
    }

    void OnEnglishClicked()
    {
        m_localization = GameDefine.LocalizationType.English;
        ShowMessageBox();
    }

    /// <summary>
    /// Parents the box under the object named Canvas and zeroes its offsets, so it stretches over
    /// the whole canvas.
    /// </summary>
    void ShowMessageBox()
    {
        GameObject msgBox = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "MessageBox");
        RectTransform tran = msgBox.GetComponent<RectTransform>();
        tran.SetParent(GameObject.Find("Canvas").transform);
        tran.localScale = Vector3.one;
        tran.anchoredPosition3D = Vector3.zero;
        tran.offsetMax = Vector2.zero;
        tran.offsetMin = Vector2.zero;

        MessageBoxController controller = msgBox.GetComponent<MessageBoxController>();
        controller.content = Localization.GetInstance().GetText(79);
        controller.onClick.AddListener(OnMessageBoxButtonClicked);
    }

    void OnMessageBoxButtonClicked(MessageBoxController.ButtonType type)
    {
        if (type == MessageBoxController.ButtonType.Yes)
        {
            // Order matters here: localizationCode is read only after the new language is set, and
            // Load runs after that code is stored, so the config reloads for the chosen language.
            Localization.GetInstance().localization = m_localization;
            Config.ConfigManager.GetInstance().localized = Localization.GetInstance().localizationCode;
            Config.ConfigManager.GetInstance().Load();
            AssetLoader.LoadScene(AssetFamily.Scenes, "Map");
        }
    }
}
