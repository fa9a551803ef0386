/*
 * Extends the UI button with separate press and release events for the left pointer button. These
 * events fire only while the button has a navigation mode. A button sound effect plays on every
 * click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

[RequireComponent(typeof(Image))]
public class ButtonExtension : Button
{
    public class ButtonDownEvent : UnityEvent { }
    public class ButtonUpEvent : UnityEvent { }

    ButtonDownEvent m_onDown;
    ButtonUpEvent m_onUp;

    public ButtonDownEvent onDown { get { return m_onDown; } }//按下处理
    public ButtonUpEvent onUp { get { return m_onUp; } }//松开处理

    protected ButtonExtension()
    {
        // Created here so onDown and onUp are never null, and listeners can be added at once.
        m_onDown = new ButtonDownEvent();
        m_onUp = new ButtonUpEvent();
        onClick.AddListener(OnButtonClicked);
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);

        //只使用左键
        if (eventData.button != PointerEventData.InputButton.Left)
            return;

        // A press on a non-interactable button still reaches the base handler above but raises no
        // onDown.
        if (!IsInteractable())
            return;

        if (navigation.mode != Navigation.Mode.None)
            m_onDown.Invoke();
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        //只使用左键
        if (eventData.button != PointerEventData.InputButton.Left)
            return;

        if (navigation.mode != Navigation.Mode.None)
            m_onUp.Invoke();
        // Runs after onUp and only for the left button, so other buttons never reach the base
        // release handling.
        base.OnPointerUp(eventData);
    }

    void OnButtonClicked()
    {
        SoundManager.GetInstance().PlaySoundEffect(this.transform, "button", SoundManager.AudioOutputGroup.SoundEffect);
    }
}
