/*
 * Shows a modal message with a pause. Activation sets Time.timeScale to 0, and either button
 * restores it to 1, raises onClick with Yes or No, and destroys the box. Callers set content,
 * messageBoxType and listeners after loading the prefab.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MessageBoxController : ViewController
{
    public class MessageBoxButtonEvent : UnityEvent<ButtonType> { }

    public enum ButtonType
    {
        Yes = 1,
        No = 2
    }

    public enum Type
    {
        Ok = 1,
        YesNo = 2
    };

    Button m_yesButton;
    Button m_noButton;
    Text m_content;
    MessageBoxButtonEvent m_onClick;
    Type m_type = Type.YesNo;

    /// <summary>
    /// Child references are found in Awake, which Unity runs when an active object is created, so
    /// callers can set content and messageBoxType right after loading. Button listeners are
    /// attached later, in Start.
    /// </summary>
    void Awake()
    {
        m_onClick = new MessageBoxButtonEvent();
        m_content = transform.FindChild("Background").FindChild("Content").GetComponent<Text>();
        m_yesButton = transform.FindChild("Background").FindChild("Yes").GetComponent<Button>();
        m_noButton = transform.FindChild("Background").FindChild("No").GetComponent<Button>();
    }

    void Start()
    {
        m_yesButton.onClick.AddListener(OnYesButtonClicked);
        m_noButton.onClick.AddListener(OnNoButtonClicked);
    }

    public Type messageBoxType
    {
        get { return m_type; }
        set
        {
            // Layout changes only when the type actually differs. Because the default is YesNo,
            // setting YesNo on a new box keeps the prefab's layout.
            if (m_type != value)
            {
                m_type = value;
                if (m_type == Type.YesNo)
                {
                    Vector3 pos = m_yesButton.GetComponent<RectTransform>().anchoredPosition3D;
                    pos.x = -90;
                    m_yesButton.GetComponent<RectTransform>().anchoredPosition3D = pos;
                    m_noButton.gameObject.SetActive(true);
                }
                else
                {
                    // Ok mode centres the Yes button at x 0 and hides No; YesNo puts Yes back at x
                    // -90 and shows No.
                    Vector3 pos = m_yesButton.GetComponent<RectTransform>().anchoredPosition3D;
                    pos.x = 0;
                    m_yesButton.GetComponent<RectTransform>().anchoredPosition3D = pos;
                    m_noButton.gameObject.SetActive(false);
                }
            }
        }
    }

    public MessageBoxButtonEvent onClick
    {
        get { return m_onClick; }
    }

    public string content
    {
        get{ return m_content.text;}
        set{m_content.text = value;}
    }

    void OnYesButtonClicked()
    {
        Time.timeScale = 1;
        m_onClick.Invoke(ButtonType.Yes);
        Destroy(gameObject);
    }

    void OnNoButtonClicked()
    {
        Time.timeScale = 1;
        m_onClick.Invoke(ButtonType.No);
        Destroy(gameObject);
    }

    protected override void OnViewActivied()
    {
        base.OnViewActivied();

        Time.timeScale = 0f;
    }
}
