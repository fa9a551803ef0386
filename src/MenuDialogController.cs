/*
 * Runs the pause menu. Activating the view sets Time.timeScale to 0, and each of Resume, Restart
 * and Garage sets it back to 1 before raising onMenuClick with its MenuType. Only Resume also
 * destroys the dialog, so after Restart or Garage the listener decides what follows. The Music and
 * Sound buttons flip SoundManager flags and rewrite their own labels from localized format
 * strings.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MenuDialogController : ViewController
{
    public class MenuEvent : UnityEvent<MenuType> { };

    public enum MenuType
    {
        Resume = 0,
        Restart = 1,
        Garage = 2
    }

    Transform m_background;
    MenuEvent m_event;

    public MenuEvent onMenuClick
    {
        get { return m_event; }
    }

    void Awake()
    {
        // Created in Awake rather than Start, so onMenuClick already returns a usable event before
        // this object's Start runs.
        m_event = new MenuEvent();
    }

    void Start()
    {
        // All buttons are looked up by name under the Background child.
        m_background = transform.FindChild("Background");

        m_background.
            FindChild("Resume").
            GetComponent<Button>().
            onClick.
            AddListener(OnResumeButtonClicked);

        m_background.
            FindChild("Restart").
            GetComponent<Button>().
            onClick.
            AddListener(OnRestartButtonClicked);

        m_background.
            FindChild("Garage").
            GetComponent<Button>().
            onClick.
            AddListener(OnGarageButtonClicked);

        // Texts 14 and 15 are label formats; text 16 fills the placeholder when a channel is on,
        // and text 17 when it is off.
        string bmusic_format = Localization.GetInstance().GetText(14);
        string smusic_format = Localization.GetInstance().GetText(15);
        string btips = Localization.GetInstance().GetText(16);
        string bntips = Localization.GetInstance().GetText(17);

        Button button = m_background.FindChild("Music").GetComponent<Button>();
        button.onClick.AddListener(OnMusicButtonClicked);
        button.transform.FindChild("Text").GetComponent<Text>().
            text = string.Format(bmusic_format, SoundManager.GetInstance().enabledBackgroundMuisc ? btips : bntips);

        button = m_background.FindChild("Sound").GetComponent<Button>();
        button.onClick.AddListener(OnSoundButtonClicked);
        button.transform.FindChild("Text").GetComponent<Text>().
            text = string.Format(smusic_format, SoundManager.GetInstance().enaledSoundEffect ? btips : bntips); 
    }

    void OnResumeButtonClicked()
    {
        // Time is restored before the event fires, because timeScale is global and would otherwise
        // stay at 0 for whatever the listener does next.
        Time.timeScale = 1f;
        if (m_event != null)
        {
            m_event.Invoke(MenuType.Resume);
        }

        DestroySelf();
    }

    void OnRestartButtonClicked()
    {
        // Restart keeps the dialog alive and only restores time and notifies; closing or replacing
        // the view is up to the listener.
        Time.timeScale = 1f;
        if (m_event != null)
        {
            m_event.Invoke(MenuType.Restart);
        }
    }

    void OnGarageButtonClicked()
    {
        Time.timeScale = 1f;
        if (m_event != null)
        {
            m_event.Invoke(MenuType.Garage);
        }
    }


    void OnMusicButtonClicked()
    {
        string bmusic_format = Localization.GetInstance().GetText(14);
        string btips = Localization.GetInstance().GetText(16);
        string bntips = Localization.GetInstance().GetText(17);
        // The flag is read before it is flipped, so !enable is the new state and picks the
        // matching label; the format texts are fetched again on every click.
        bool enable = SoundManager.GetInstance().enabledBackgroundMuisc;
        SoundManager.GetInstance().enabledBackgroundMuisc = !enable;
        Button button = m_background.FindChild("Music").GetComponent<Button>();
        button.transform.FindChild("Text").GetComponent<Text>().
            text = string.Format(bmusic_format, !enable ? btips : bntips);
    }

    void OnSoundButtonClicked()
    {
        string smusic_format = Localization.GetInstance().GetText(15);
        string btips = Localization.GetInstance().GetText(16);
        string bntips = Localization.GetInstance().GetText(17);
        // Same toggle as the music button, applied to the sound effect flag and the Sound button's
        // label.
        bool enable = SoundManager.GetInstance().enaledSoundEffect;
        SoundManager.GetInstance().enaledSoundEffect = !enable;
        Button button = m_background.FindChild("Sound").GetComponent<Button>();
        button.transform.FindChild("Text").GetComponent<Text>().
            text = string.Format(smusic_format, !enable ? btips : bntips);
    }

    protected override void OnViewActivied()
    {
        base.OnViewActivied();

        // This pause is what each of the three menu buttons undoes by setting timeScale back to 1.
        Time.timeScale = 0f;
    }

}
