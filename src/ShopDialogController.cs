/*
 * Builds a shop of five product tiles and starts a payment when one is clicked. On a successful
 * result it credits the tile's coin amount to the saved user data. It registers itself with
 * PayController as the delegate before each Pay call, so BuySecces receives that payment's result.
 * The coin amount waits in m_money between the click and the callback, and a second click before
 * the callback replaces it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ShopDialogController : ViewController, IPayController
{
	private UnityEvent m_onBuyProductSuccess;
	/// <summary>
	/// Coin amount of the most recently clicked tile, credited only when the payment succeeds.
	/// </summary>
	private int m_money;

	private void Awake()
	{
		// The event is created in Awake, so listeners can subscribe before Start runs.
		m_onBuyProductSuccess = new UnityEvent();
	}

	// Use this for initialization
	void Start ()
	{
		Transform background = transform.Find ("Background");
		for(int i = 0; i < 5; ++i)
		{
			GameObject gameObject = AssetLoader.LoadGameObject (AssetFamily.PrefabUI, "ShopProductItem");
			RectTransform rectTransform = gameObject.GetComponent<RectTransform> ();
			rectTransform.SetParent (background);
			rectTransform.localScale = Vector3.one;
			// The first four tiles sit on the left anchor at x = 110, 278, 446 and 614. The fifth
			// is anchored to the right edge at x = -110.
			if (i < 4) {
				rectTransform.anchorMin = new Vector2 (0, 0.42f);
				rectTransform.anchorMax = new Vector2 (0, 0.42f);
				rectTransform.anchoredPosition3D = new Vector3 (110 + 168 * i, 0, 0);
			} else {
				rectTransform.anchorMin = new Vector2 (1, 0.42f);
				rectTransform.anchorMax = new Vector2 (1, 0.42f);
				rectTransform.anchoredPosition3D = new Vector3 (-110, 0, 0);
			}
			ShopProductItemController controller = rectTransform.GetComponent<ShopProductItemController> ();
			// Product ids run from 1 to 5. Setting one makes the tile load its text, icon and coin
			// amount from the shop config.
			controller.productId = i + 1;
			controller.onItemClick.AddListener (OnProductItemClicked);
		}
		background.Find ("Close").GetComponent<Button> ().onClick.AddListener (OnCloseClicked);
	}
	
	public UnityEvent onBuyProductSuccess
	{
		get
		{
			return m_onBuyProductSuccess;
		}
	}

	private void OnProductItemClicked(int id, int money)
	{
		m_money = money;
		Config.ConfigShopItem item = Config.ConfigManager.GetInstance().Shop.Query(id);
		string text = Config.ConfigManager.GetInstance().ShopText.Query(item.Desc).Text;
		PayController.GetInstance().SetDelegate(this);
		// The config price is multiplied by 10 and sent as a string, so a price of 6 is sent as
		// "60".
		PayController.GetInstance().Pay(item.ProductId,(item.Price*10).ToString(),text);
	}


	private void OnCloseClicked()
	{
		DestroySelf ();
	}

	public void BuySecces (bool is_result)
	{
		// A failed payment leaves the money unchanged and raises no event.
		if (is_result) 
		{
			DataManager.GetInstance().user.money += m_money;
			DataManager.GetInstance().Save();
			m_onBuyProductSuccess.Invoke ();
			NotificationCenter.GetNotifictionCenter ().Post ("PAY_UPDATE_MONEY");
		}
	}
}
