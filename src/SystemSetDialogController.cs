/*
 * Runs a settings dialog. Start wires the Resume, Restart, Language, Music and Sound buttons found
 * under the Background child, and writes the current on or off state into the Music and Sound
 * labels. Resume raises onMenuClick with Resume and then calls DestroySelf. Restart opens a
 * MessageBox; its Yes answer resets the save through DataManager and loads the Map scene. Music
 * and Sound flip the matching SoundManager flag and rebuild their label from the same localized
 * format, and Language opens a LocalizationDialog under the Canvas object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SystemSetDialogController : ViewController
{
	/// <summary>
	/// Only Resume is passed to Invoke in this class.
	/// </summary>
	public enum SystemSetType
	{
		Resume,
        Restart,
        Thanks,
	}

	/// <summary>
	/// UnityEvent with one type argument is abstract, so this subclass lets the event be created
	/// with new.
	/// </summary>
	public class SystemSetEvent : UnityEvent<SystemSetType> 
	{
		public SystemSetEvent ()
		{
		}
	}

	private Transform m_background;
	/// <summary>
	/// Listeners for the dialog's result are held here and exposed through onMenuClick.
	/// </summary>
	private SystemSetEvent m_event;
	public SystemSetEvent onMenuClick { get { return m_event; } }

    private void Awake()
    {
		// Awake runs when the object is instantiated, so the event exists before Start and code
		// that creates the dialog can add listeners right away.
		m_event = new SystemSetEvent ();
    }

    // Use this for initialization
	void Start ()
    {
        m_background = transform.FindChild("Background");
		m_background.FindChild ("Resume").GetComponent<Button> ().onClick.AddListener (OnResumeButtonClicked);
		m_background.FindChild ("Restart").GetComponent<Button> ().onClick.AddListener (OnRestartButtonClicked);
        m_background.FindChild("Language").GetComponent<Button>().onClick.AddListener(OnLocalizationButtonClicked);

        // Label texts come from Localization ids. The music and sound entries are used as format
        // strings, and the on or off text is filled in as their argument.
        string musicFormat = Localization.GetInstance().GetText(0xe);
        string soundFormat = Localization.GetInstance().GetText(15);
        string onText = Localization.GetInstance().GetText(0x10);
        string offText = Localization.GetInstance().GetText(0x11);
        
        Button button = m_background.FindChild("Music").GetComponent<Button>();
        button.onClick.AddListener(OnMusicButtonClicked);
        // The label shows the current state: a disabled flag picks offText, otherwise onText is
        // used.
        button.transform.FindChild("Text").GetComponent<Text>().text = string.Format(musicFormat, (!SoundManager.GetInstance().enabledBackgroundMuisc ? offText : onText));
        
        button = m_background.FindChild("Sound").GetComponent<Button>();
        button.onClick.AddListener(OnSoundButtonClicked);
        button.transform.FindChild("Text").GetComponent<Text>().text = string.Format(soundFormat, (!SoundManager.GetInstance().enaledSoundEffect ? offText : onText));
    }

	private void OnResumeButtonClicked()
	{
		if (m_event != null) {
			m_event.Invoke (SystemSetType.Resume);
		}
		
		// Listeners run before DestroySelf, so they see the dialog while it still exists.
		DestroySelf ();
	}

	private void OnRestartButtonClicked()
	{
		// The message box is loaded, put under the object named Canvas, and stretched to fill it
		// with zero offsets and unit scale. This dialog stays open while the box is shown.
		GameObject restartObj = AssetLoader.LoadGameObject (AssetFamily.PrefabUI, "MessageBox");
		RectTransform messageBoxTransform = restartObj.GetComponent<RectTransform> ();
		messageBoxTransform.SetParent (GameObject.Find ("Canvas").transform);
		messageBoxTransform.localScale = Vector3.one;
		messageBoxTransform.anchoredPosition3D = Vector3.zero;
		messageBoxTransform.offsetMax = Vector2.zero;
		messageBoxTransform.offsetMin = Vector2.zero;

		MessageBoxController messageBox = restartObj.GetComponent<MessageBoxController>();
        messageBox.content = Localization.GetInstance().GetText(0x29);
        // Only a Yes answer is acted on, in OnMessageBoxButtonClicked.
        messageBox.onClick.AddListener(OnMessageBoxButtonClicked);
    }

    private void OnLocalizationButtonClicked()
    {
        GameObject localObj = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "LocalizationDialog");
        RectTransform localTransform = localObj.GetComponent<RectTransform>();
        // The same placement steps as the message box: parent to Canvas, unit scale, zero offsets
        // so it fills the canvas.
        localTransform.SetParent(GameObject.Find("Canvas").transform);
        localTransform.localScale = Vector3.one;
        localTransform.anchoredPosition3D = Vector3.zero;
        localTransform.offsetMax = Vector2.zero;
        localTransform.offsetMin = Vector2.zero;

        LocalizationDialogController localizationDialog = localObj.GetComponent<LocalizationDialogController>();
        // The handler added here has an empty body, so the localization dialog's result causes
        // nothing in this class.
        localizationDialog.onClick.AddListener(OnInformationPanelButtonClicked);
    }
    
    private void OnMusicButtonClicked()
    {
    	string content = Localization.GetInstance().GetText(0xe);
        string onText = Localization.GetInstance().GetText(0x10);
        string offText = Localization.GetInstance().GetText(0x11);
        // The label is built from the value read before the flip. If music was on, it is now off
        // and offText is shown; if it was off, onText is shown.
        bool enabled = SoundManager.GetInstance().enabledBackgroundMuisc;
        SoundManager.GetInstance().enabledBackgroundMuisc = !enabled;
        Button musicButton = m_background.FindChild("Music").GetComponent<Button>();
        musicButton.transform.FindChild("Text").GetComponent<Text>().text = string.Format(content, (!enabled ? onText : offText));
    }
    
    private void OnSoundButtonClicked()
    {
		string content = Localization.GetInstance().GetText(15);
        // Ids 16 and 17 are the same values as 0x10 and 0x11, which the music handler and Start
        // use for the on and off texts.
        string onText = Localization.GetInstance().GetText(16);
        string offText = Localization.GetInstance().GetText(17);
        bool enabled = SoundManager.GetInstance().enaledSoundEffect;
        SoundManager.GetInstance().enaledSoundEffect = !enabled;
        Button soundButton = m_background.FindChild("Sound").GetComponent<Button>();
        soundButton.transform.FindChild("Text").GetComponent<Text>().text = string.Format(content, (!enabled ? onText : offText));
    }

	private void OnMessageBoxButtonClicked(MessageBoxController.ButtonType type)
	{
        if (type == MessageBoxController.ButtonType.Yes)
        {
            // The save is reset before the scene load is requested; any other button type leaves
            // everything unchanged.
            DataManager.GetInstance().ResetSave();
            AssetLoader.LoadScene(AssetFamily.Scenes, "Map");
        }
	}

    private void OnInformationPanelButtonClicked(LocalizationDialogController.ButtonType type)
    {
    }
}
