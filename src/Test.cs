/*
 * After a short delay, wires a button to show the main camera's RunningController screenshot in an
 * image.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Test : MonoBehaviour
{
    [SerializeField]
    Image m_screen;

    [SerializeField]
    Button m_button;

    RunningController m_running;

    IEnumerator Start()
    {
        // wait for initialization
        yield return new WaitForSeconds(.2f);

        // Clicks before the 0.2 second wait ends do nothing, as no listener is registered yet.
        m_running = Camera.main.GetComponent<RunningController>();
        m_button.onClick.AddListener(() => OnButtonClicked());
    }

    void OnButtonClicked()
    {
        m_screen.gameObject.SetActive(true);
        m_screen.sprite = m_running.CaptureScreenShot();
    }
}
