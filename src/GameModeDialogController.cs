/*
 * Mode-select dialog that wires its Quit, Story and Free buttons to one GameModeEvent and closes
 * itself after any click. The Free button is wired but disabled in Start.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameModeDialogController : ViewController {

    public enum ButtonType
    {
        Quit = 1,
        Story = 2,
        Free = 3
    }

    public class GameModeEvent : UnityEvent<ButtonType>
    {
        public GameModeEvent() { }
    }

    private GameModeEvent m_onClick;

	void Awake () {
        // Created in Awake so callers can add listeners to OnClick before Start runs.
        m_onClick = new GameModeEvent();
	}

	void Start () {
        transform.Find("Background/Quit").GetComponent<Button>().onClick.AddListener(OnQuiteButtonClicked);
        transform.Find("Background/Story").GetComponent<Button>().onClick.AddListener(OnStoryButtonClicked);
        transform.Find("Background/Free").GetComponent<Button>().onClick.AddListener(OnFreeButtonClicked);

        transform.Find("Background/Free").GetComponent<Button>().interactable = false;
    }

    public GameModeEvent OnClick
    {
        get { return m_onClick; }
    }

    private void OnQuiteButtonClicked()
    {
        // Listeners run before DestroySelf, so they see the choice while the dialog still exists.
        m_onClick.Invoke(ButtonType.Quit);
        base.DestroySelf();
    }

    private void OnStoryButtonClicked()
    {
        m_onClick.Invoke(ButtonType.Story);
        base.DestroySelf();
    }

    private void OnFreeButtonClicked()
    {
        m_onClick.Invoke(ButtonType.Free);
        base.DestroySelf();

    }
}
