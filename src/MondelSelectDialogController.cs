/*
 * Dialog for switching user.pattern between 1 and 0. The button for the current value is made
 * non-interactable, so only the other choice can be clicked. Each click writes the value and swaps
 * which button is enabled. Quit only destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MondelSelectDialogController : ViewController
{
    public class InformationEvent : UnityEvent<ButtonType> { }

    public enum ButtonType
    {
        Quit = 1
    }

    [SerializeField]
    Button m_quit;

    [SerializeField]
    Button m_common;

    [SerializeField]
    Button m_infinite;

    void Awake()
    {
        // Any pattern other than 1 is treated as the infinite choice.
        if(DataManager.GetInstance().user.pattern ==1)
        {
            m_common.interactable = false ;
        }
        else
        {
            m_infinite.interactable = false ;
        }
    }

    void Start()
    {
        m_quit.onClick.AddListener(OnQuiteButtonClicked);
        m_common.onClick.AddListener(OnCommonButtonClicked);
        m_infinite.onClick.AddListener(OnInfiniteButtonClicked);
    }

    void OnQuiteButtonClicked()
    {
        DestroySelf();
    }

    void OnCommonButtonClicked()
    {
        DataManager.GetInstance().user.pattern =1;
        m_common.interactable = false ;
        m_infinite.interactable = true ;
        
    }

    void OnInfiniteButtonClicked()
    {
        DataManager.GetInstance().user.pattern =0;      
        m_common.interactable = true ;
        m_infinite.interactable = false ;
    }


}
