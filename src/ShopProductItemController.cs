/*
 * A single shop tile. Setting productId fills its title, price, description and icon from the shop
 * config. A click raises onItemClick with the id and the coin amount.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ShopProductItemController : MonoBehaviour
{
	public class ItemClickEvent : UnityEvent<int, int>
	{
	}

	private Text m_titleText;
	private Text m_descText;
	private Text m_priceText;
	private Image m_iconImage;

	private int m_productId;
	private int m_money;

	private ItemClickEvent m_onItemClick;

	private void Awake()
	{
		m_onItemClick = new ItemClickEvent ();
		// The child texts and icon are found by name in Awake, and the productId setter writes to
		// them.
		m_titleText = transform.FindChild ("TitleText").GetComponent<Text>();
		m_descText = transform.FindChild ("Desc").GetComponent<Text> ();
		m_priceText = transform.FindChild ("Price").GetComponent<Text> ();
		m_iconImage = transform.FindChild ("Icon").GetComponent<Image> ();
	}

	// Use this for initialization
	void Start ()
	{
		GetComponent<Button> ().onClick.AddListener (OnItemClicked);
	}

	private void OnItemClicked()
	{
		m_onItemClick.Invoke (productId, m_money);
	}

	public ItemClickEvent onItemClick
	{
		get
		{
			return m_onItemClick;
		}
	}

	public int productId
	{
		get
		{
			return m_productId;
		}
		set
		{
			// Setting the same id again does nothing. An id missing from the config leaves the
			// tile and both stored values as they were.
			if (m_productId != value)
			{
				Config.ConfigShopItem item = Config.ConfigManager.GetInstance().Shop.Query(value);
				if (item == null)
				{
					return;
				}
				m_titleText.text = string.Format("+{0}",item.Money);
				// Localized text 20 is a format string that takes the price.
				m_priceText.text = string.Format(Localization.GetInstance().GetText(20),item.Price);
				m_descText.text = Localization.GetInstance().GetShopText (item.Desc);
				m_iconImage.sprite = AssetLoader.LoadSprite (AssetFamily.ImageUI,item.Picture);
				m_productId = value;
				m_money = item.Money;
			}
		}
	}
}
