/*
 * Shows the next upgrade level of one accessory on one vehicle and lets the player buy it with
 * in-game money. Awake creates the events and finds the child widgets, and Start wires the Buy and
 * Close buttons. Show must come after Awake: it loads the vehicle from the garage, reads the
 * accessory's level cap and fills the panel through UpdateInfo. A successful purchase deducts
 * money, may show a notice and count it in the user's times value, raises the accessory level,
 * saves, fires both events and then calls UpdateInfo again.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 购买改装部件对话框控制器
/// </summary>
public class BuyAccessoriesDialogController : ViewController
{
	// 部件类型
	private GameDefine.AccesoriesType m_accesoriesType = GameDefine.AccesoriesType.Engine;
	// 最高升级值
	private int m_maxLevel = 0;
	// 是否最高等级
	private bool m_topLevel = false;
	// 价格
	private int m_price = 0;
    /// <summary>
    /// Copy of the user's times value, taken once in Awake; later changes to user.times during this
    /// dialog's life are not seen here.
    /// </summary>
    private int m_times;
    private Transform m_mark;
	// 车辆编号
	private int m_vehicleId = 0;
	// 车辆书局
	private VehicleData m_vehicleData = null;
	// 控件
	private Transform m_background;
	private Text m_titleText = null;
	private Text m_descText = null;
	private Text m_priceText = null;
	private Image m_iconImage = null;
	private Image m_goldImage = null;
	// 购买事件
	public class BuyAccessoriesEvent : UnityEvent<GameDefine.AccesoriesType> { }

	/// <summary>
	/// Raised after each successful purchase with the accessory type; outside listeners subscribe
	/// through the onBuyAccessories property.
	/// </summary>
	private BuyAccessoriesEvent m_onBuyAccessories;
	// 更新金钱
	private UnityEvent m_onUpdateMoney;

	/// <summary>
	/// Cell bar found in the background's children; it draws the current level against m_maxLevel.
	/// </summary>
	private CellProgressController m_cellProgressController;


	/// <summary>
	/// 初始化
	/// </summary>
	void Awake()
	{
		m_onBuyAccessories = new BuyAccessoriesEvent();
		m_onUpdateMoney = new UnityEvent();
        // Read here, before any purchase, so the mark check in UpdateInfo and the notice check in
        // OnBuyButtonClicked both use the value from when the dialog opened.
        m_times = DataManager.GetInstance().user.times;
        // 获取控件
        m_background = transform.FindChild("Background");
		m_titleText = m_background.FindChild("Title").GetComponent<Text>();
		m_descText = m_background.FindChild("Content").FindChild("Desc").GetComponent<Text>();
		m_iconImage = m_background.FindChild("Content").FindChild("Icon").GetComponent<Image>();
		// The price label is taken from the Text node's children, so the Text component may sit on
		// that node or on one of its children.
		m_priceText = m_background.FindChild("PriceBackground/Money/Text").GetComponentInChildren<Text>();
		m_goldImage = m_background.FindChild("PriceBackground/Money/Icon").GetComponent<Image>();
        m_mark = m_background.FindChild("Mark");
		m_cellProgressController = m_background.GetComponentInChildren<CellProgressController>();
		
	}

	/// <summary>
	/// 初始化
	/// </summary>
	void Start()
	{
		// 绑定关闭、购买按钮
		m_background.FindChild("Buy").GetComponent<Button>().onClick.AddListener(OnBuyButtonClicked);
		m_background.FindChild("Close").GetComponent<Button>().onClick.AddListener(OnCloseButtonClicked);
	}

	/// <summary>
	/// 显示
	/// </summary>
	/// <param name="vehicleId"></param>
	/// <param name="AccesoriesType"></param>
	public void Show(int vehicleId, GameDefine.AccesoriesType AccesoriesType)
	{
		// Vehicle id and type are stored first because UpdateInfo and the Buy handler read them
		// from these fields.
		m_vehicleId = vehicleId;
		m_accesoriesType = AccesoriesType;
		
		// 获取车辆数据
		m_vehicleData = DataManager.GetInstance().garage.GetVehicle(m_vehicleId);
		
		// 改装部件的等级上限可以从车辆数据模版中获取
		m_maxLevel = m_vehicleData.GetAccessoriesMaxLevel(m_accesoriesType);
		
		// 更新信息
		UpdateInfo();
	}
	
	/// <summary>
	/// 更新信息
	/// </summary>
	private void UpdateInfo()
	{
        // The mark is switched on only when the opening times value is exactly 6; nothing in this
        // class switches it off again.
        if(m_times == 6)
        {
            m_mark.gameObject.SetActive(true);
        }

        // 判断当前部件类型，并根据车辆数据模版来取得相应数据。
        if (m_vehicleId == 0)
		{
			// A vehicle id of 0 ends the refresh here, so the icon, texts, price and bar keep
			// their earlier values.
			return;
		}
		int cellCount = m_vehicleData.GetAccessoriesLevel(m_accesoriesType);
		// The bar is resized to the cap and filled up to the current level before any of the texts
		// change.
		m_cellProgressController.SetValue(cellCount, m_maxLevel);
		// 判断当前级数是否已经是顶级
		m_topLevel = (cellCount == m_maxLevel);
		// Shows the next level, capped at the top: at level 2 of 5 it shows level 3; at level 5 of
		// 5 it shows level 5 again.
		int show_index = Mathf.Min(cellCount + 1, m_maxLevel);
		// 描述图片
		string icon = m_vehicleData.GetAccessoriesIcon(m_accesoriesType, show_index);
		// Gun, Boost and Armor icons come from the per-vehicle sheet "Vehicle{id}", Wheels icons
		// from the shared "Wheel" sheet, and any other type from a single sprite.
		if (m_accesoriesType == GameDefine.AccesoriesType.Gun || m_accesoriesType == GameDefine.AccesoriesType.Boost || m_accesoriesType == GameDefine.AccesoriesType.Armor)
		{
			m_iconImage.sprite = AssetLoader.LoadSpriteFromSpriteSheet(AssetFamily.ImageVehicle, string.Format("Vehicle{0}", m_vehicleId), icon);
		}
		else if (m_accesoriesType == GameDefine.AccesoriesType.Wheels)
		{
			m_iconImage.sprite = AssetLoader.LoadSpriteFromSpriteSheet(AssetFamily.ImageVehicle, "Wheel", icon);
		}
		else
		{
			m_iconImage.sprite = AssetLoader.LoadSprite(AssetFamily.ImageVehicle, icon);
		}
		// 标题
		m_titleText.text = m_vehicleData.GetAccessoriesName(m_accesoriesType, show_index);
		// 描述
		m_descText.text = m_vehicleData.GetAccessoriesDescription(m_accesoriesType, show_index);
		// m_price is only refreshed below the top level; at the top it keeps its last value, but
		// the Buy handler checks m_topLevel before it reads the price.
		if (!m_topLevel)
		{
			// 价格
			m_price = m_vehicleData.GetAccessoriesPrice(m_accesoriesType, show_index);
			m_priceText.text = m_price.ToString();
			// Affordable prices get the brighter tint and unaffordable ones the dimmer tint, which
			// is the same tint used at the top level.
			if (DataManager.GetInstance().user.money >= m_price)
			{
				m_priceText.color = new Color(238.0f/255, 217.0f/255, 180.0f/255);
			}
			else
			{
				m_priceText.color = new Color(154.0f/255, 142.0f/255, 122.0f/255);
			}
		}
		else
		{
			// At the top level, localized text 32 takes the place of a number and the gold icon is
			// hidden.
			m_priceText.text = Localization.GetInstance().GetText(32);
			m_goldImage.gameObject.SetActive(false);
			m_priceText.color = new Color(154.0f/255, 142.0f/255, 122.0f/255);
		}
	}
	
	/// <summary>
	/// 购买事件回调
	/// </summary>
	public BuyAccessoriesEvent onBuyAccessories
	{
		get
		{
			// The event is created in Awake, so callers should subscribe only after the dialog has
			// woken.
			return this.m_onBuyAccessories;
		}
	}
	
	/// <summary>
	/// 更新金钱事件回调
	/// </summary>
	public UnityEvent onUpdateMoney
	{
		get
		{
			return this.m_onUpdateMoney;
		}
	}
	
	/// <summary>
	/// 关闭按钮被点击
	/// </summary>
	void OnCloseButtonClicked()
	{
		// Closes through the base ViewController's DestroySelf.
		DestroySelf();
	}
	
	/// <summary>
	/// 购买按钮被点击
	/// </summary>
	void OnBuyButtonClicked()
	{
		// Three outcomes: top level shows an info box; too little money shows a box that can lead
		// to the shop; otherwise the purchase goes through.
		if (!m_topLevel)
		{
			// 检查金钱是否足够
			if (DataManager.GetInstance().user.money < m_price)
			{
				// 提示金钱不足
				GameObject messageBoxParent = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "MessageBox");
				// The box is parented to the object named "Canvas", given unit scale and zero
				// position, and its zeroed offsets make the rect match its anchors inside that
				// canvas.
				RectTransform rectTransform = messageBoxParent.GetComponent<RectTransform>();
				rectTransform.SetParent(GameObject.Find("Canvas").transform);
				rectTransform.localScale = Vector3.one;
				rectTransform.anchoredPosition3D = Vector3.zero;
				rectTransform.offsetMax = Vector2.zero;
				rectTransform.offsetMin = Vector2.zero;
				MessageBoxController messageBoxController = messageBoxParent.GetComponent<MessageBoxController>();
				messageBoxController.content = Localization.GetInstance().GetText(57);
				// No box type is set here, so the prefab's default buttons apply; only a Yes
				// answer leads to the shop.
				messageBoxController.onClick.AddListener(OnMessageBoxButtonClicked);
			}
			else
			{
				// 扣除金钱
				DataManager.GetInstance().user.money -= m_price;
                // While the opening times value is at most 6, each purchase shows an Ok box with
                // text 63 and adds one to user.times; m_times stays the same, so this repeats for
                // every purchase made while this dialog is open.
                if (m_times <= 6)
                {
                    GameObject messageBoxParent2 = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "MessageBox");
                    RectTransform rectTransform2 = messageBoxParent2.GetComponent<RectTransform>();
                    rectTransform2.SetParent(GameObject.Find("Canvas").transform);
                    rectTransform2.localScale = Vector3.one;
                    rectTransform2.anchoredPosition3D = Vector3.zero;
                    rectTransform2.offsetMax = Vector2.zero;
                    rectTransform2.offsetMin = Vector2.zero;
                    MessageBoxController messageBoxController2 = messageBoxParent2.GetComponent<MessageBoxController>();
                    messageBoxController2.content = Localization.GetInstance().GetText(63);
                    messageBoxController2.messageBoxType = MessageBoxController.Type.Ok;
                    // Pressing Ok on this notice loads the Garage scene.
                    messageBoxController2.onClick.AddListener(OnOkButtonClicked);

                    DataManager.GetInstance().user.times += 1;
                }

                // 购买成功，则升级相应的部件
                DataManager.GetInstance().garage.GetVehicle(m_vehicleId).AddAccessoriesLevel(m_accesoriesType);
				// 保存
				DataManager.GetInstance().Save();
				// 通知购买完成
				m_onBuyAccessories.Invoke(m_accesoriesType);
				// Both events fire after the save, so listeners read the updated money and level;
				// UpdateInfo then moves the panel to the next level or to the top-level state.
				m_onUpdateMoney.Invoke();
				
				// 更新信息
				UpdateInfo();
			}
		}
		else
		{
			// 提示
			GameObject messageBoxParent = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "MessageBox");
			// Same full-canvas placement as the other boxes; this Ok box shows text 84 and has no
			// click listener.
			RectTransform rectTransform = messageBoxParent.GetComponent<RectTransform>();
			rectTransform.SetParent(GameObject.Find("Canvas").transform);
			rectTransform.localScale = Vector3.one;
			rectTransform.anchoredPosition3D = Vector3.zero;
			rectTransform.offsetMax = Vector2.zero;
			rectTransform.offsetMin = Vector2.zero;
			MessageBoxController messageBoxController = messageBoxParent.GetComponent<MessageBoxController>();
			messageBoxController.content = Localization.GetInstance().GetText(84);
			messageBoxController.messageBoxType = MessageBoxController.Type.Ok;
		}
	}

	/// <summary>
	/// Loads the Garage scene whatever button type is passed.
	/// </summary>
	void OnOkButtonClicked(MessageBoxController.ButtonType type)
	{
		AssetLoader.LoadScene(AssetFamily.Scenes, "Garage");
	}

	/// <summary>
	/// 弹出框被点击
	/// </summary>
	/// <param name="type"></param>
	void OnMessageBoxButtonClicked(MessageBoxController.ButtonType type)
	{
		// Any answer other than Yes just closes the box; on Yes the shop dialog is placed under
		// the first Canvas found by type, not the object named "Canvas".
		if (type == MessageBoxController.ButtonType.Yes)
		{
			// 跳转到金钱购买界面
			GameObject shopDialog = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "ShopDialog");

			RectTransform shopRect = shopDialog.GetComponent<RectTransform>();
			shopRect.SetParent(FindObjectOfType<Canvas>().transform);
			shopRect.localScale = Vector3.one;
			shopRect.anchoredPosition3D = Vector3.zero;
			shopRect.offsetMax = Vector2.zero;
			shopRect.offsetMin = Vector2.zero;
		}
	}
}
