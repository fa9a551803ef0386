/*
 * Closes a panel: Awake hooks the Esc child's button so that a click destroys this component's
 * whole game object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ThankController : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
        transform.FindChild("Esc").GetComponent<Button>().onClick.AddListener(OnEscButtonClicked);
    }

    private void OnEscButtonClicked()
    {
        DestroyObject(gameObject);
    }
}
