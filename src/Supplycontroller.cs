/*
 * A supply button, hidden by default, that another script shows through BoostEmpty. When clicked,
 * it asks for confirmation in a message box and then starts payment for product "002" at price
 * "10". It registers itself with PayController as the delegate just before paying. A successful
 * payment hides the button again and posts SUPPLY_BOOST.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using GameDefine;
using Config;

public class Supplycontroller : MonoBehaviour , IPayController
{
    private Canvas m_canvas;

    void Awake()
    {
        // The first Canvas found at Awake becomes the parent of the confirmation box.
        m_canvas = UnityEngine.Object.FindObjectOfType<Canvas>();
        transform.GetComponent<Button>().onClick.AddListener(OnSupplyButtonClicked);
        // The click listener is added before the object is deactivated, so it is already in place
        // when BoostEmpty(true) shows the button.
        gameObject.SetActive(false);
    }

    private void OnSupplyButtonClicked()
    {
        GameObject gameObject = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "MessageBox");
        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
        rectTransform.SetParent(m_canvas.transform);
        rectTransform.localScale = Vector3.one;
        rectTransform.anchoredPosition3D = Vector3.zero;
        rectTransform.offsetMax = Vector2.zero;
        rectTransform.offsetMin = Vector2.zero;
        MessageBoxController controller = gameObject.GetComponent<MessageBoxController>();
        controller.content = Localization.GetInstance().GetText(56);
        controller.onClick.AddListener(OnMessageBoxButtonClicked);
    }

    private void OnMessageBoxButtonClicked(MessageBoxController.ButtonType type)
    {
        // Any answer other than Yes closes nothing here and starts no payment.
        if (type == MessageBoxController.ButtonType.Yes)
        {

            PayController.GetInstance().SetDelegate(this);
            PayController.GetInstance().Pay("002","10",string.Empty);
        }
    }

    public void BoostEmpty(bool sctive)
    {
        gameObject.SetActive(sctive);
    }

    public void BuySecces(bool is_result)
    {
        if (is_result)
        {
            // After a failure the button stays visible, so it can be pressed again.
            gameObject.SetActive(false);
            NotificationCenter.GetNotifictionCenter().Post("SUPPLY_BOOST");
        }

    }

}
