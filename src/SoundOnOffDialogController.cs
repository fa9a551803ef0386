/*
 * Settings dialog that toggles background music and sound effects on SoundManager and shows each
 * state on its button. Each label is built by formatting localized text 14 (music) or 15 (sound)
 * with the localized on word (16) or off word (17).
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundOnOffDialogController : ViewController
{
    [SerializeField]
    private Button m_quit;

    [SerializeField]
    private Button m_muisc;

    [SerializeField]
    private Button m_sound;

    private void Awake()
    {
        string muiscLabel = Localization.GetInstance().GetText(14);
        string soundLabel = Localization.GetInstance().GetText(15);
        string on = Localization.GetInstance().GetText(16);
        string off = Localization.GetInstance().GetText(17);
        m_muisc.transform.Find("Text").GetComponent<Text>().text = string.Format(muiscLabel, (SoundManager.GetInstance().enabledBackgroundMuisc? on : off));
        m_sound.transform.Find("Text").GetComponent<Text>().text = string.Format(soundLabel, (SoundManager.GetInstance().enaledSoundEffect? on : off));
    }

    private void Start()
    {
        m_quit.onClick.AddListener(OnQuiteButtonClicked);
        m_muisc.onClick.AddListener(OnMusicButtonClicked);
        m_sound.onClick.AddListener(OnSoundButtonClicked);
    }
    private void OnQuiteButtonClicked()
    {
        DestroySelf();
    }

    private void OnMusicButtonClicked()
    {
        string muiscLabel = Localization.GetInstance().GetText(14);
        string on = Localization.GetInstance().GetText(16);
        string off = Localization.GetInstance().GetText(17);
        // The handler reads the flag, writes its inverse, then labels with that new value
        // (!enabled), so the text always matches the state just set.
        bool enabled = SoundManager.GetInstance().enabledBackgroundMuisc;
        SoundManager.GetInstance().enabledBackgroundMuisc = !enabled;
        m_muisc.transform.FindChild("Text").GetComponent<Text>().text = string.Format(muiscLabel, (!enabled ? on : off));
        
    }

    private void OnSoundButtonClicked()
    {
        string soundLabel = Localization.GetInstance().GetText(15);
        string on = Localization.GetInstance().GetText(16);
        string off = Localization.GetInstance().GetText(17);
        // Same order as the music toggle: the handler reads, inverts, writes, then labels with the
        // new value.
        bool enabled = SoundManager.GetInstance().enaledSoundEffect;
        SoundManager.GetInstance().enaledSoundEffect = !enabled;
        m_sound.transform.FindChild("Text").GetComponent<Text>().text = string.Format(soundLabel, (!enabled ? on : off));
    }
}
