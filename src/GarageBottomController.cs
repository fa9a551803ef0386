/*
 * Runs the garage's bottom panel for one selected vehicle: an unlocked vehicle gets a row of eight
 * accessory slots, a locked one gets an unlock panel with Demo and Buy buttons. Slot controllers
 * are created once per accessory type and reused across vehicles. Buying goes through a price
 * confirmation box, then a funds check, and on success saves the purchase, posts UPDATE_MONEY and
 * rebuilds the slots. Outside listeners hear accessory clicks, purchases and demo requests through
 * the three events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Config;

public class GarageBottomController : MonoBehaviour
{
    /// <summary>
    /// Left and right margin in canvas units around the slot row, also used as the row's downward
    /// offset.
    /// </summary>
    private const float kHorizonalMargin = 3;
    private int m_times;

    private Transform m_canvas;
    private Transform m_unlock;
    private RectTransform m_vehiclesProductsContainer;

    private int m_vehicleId;
	private bool m_enableMove;
    private int m_price;

    public class AccessoriesClickEvent : UnityEvent<GameDefine.AccesoriesType>
    {
        public AccessoriesClickEvent() { }
    }
    public class BuyVehicleClickEvent : UnityEvent<int>
    {
        public BuyVehicleClickEvent() { }
    }

    private AccessoriesClickEvent m_onAccessoriesClick;
    private BuyVehicleClickEvent m_onBuyVehicleClick;
    private UnityEvent m_onDemocleClick;

    /// <summary>
    /// Keyed by the accessory type's name, so each type has at most one slot object.
    /// </summary>
    private Dictionary<string, VehicleAccessoriesController> m_accessories; 

    void Awake()
    {
        m_onAccessoriesClick = new AccessoriesClickEvent();
        m_onBuyVehicleClick = new BuyVehicleClickEvent();
        m_onDemocleClick = new UnityEvent();
        m_accessories = new Dictionary<string, VehicleAccessoriesController>();
        // Uses whatever Canvas FindObjectOfType returns first.
        m_canvas = FindObjectOfType<Canvas>().transform;
        m_vehiclesProductsContainer = transform.FindChild("VehicleProducts").GetComponent<RectTransform>();
        m_unlock = transform.FindChild("Unlock");
    }

    void Start()
    {
        m_unlock.Find("Demo").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnDemostrateVehicle);
        m_unlock.Find("Buy").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnBuyVehicle);
    }

    private void CreateVehicleProducts()
    {
        if (!DataManager.GetInstance().garage.IsLockVehicle(m_vehicleId))
        {
            if (m_unlock.gameObject.activeSelf)
                m_unlock.gameObject.SetActive(false);

            // Converts screen width to a canvas height of 640 before splitting into eight slots;
            // example: a 1136x640 screen gives (1136 - 6) / 8 = 141.25 per slot.
            float width = (Screen.width * 640f / Screen.height - 2 * kHorizonalMargin) / 8;

            // Casts 0..7 to AccesoriesType, so the first eight enum values each get a slot.
            for (int i = 0; i < 8; i++)
            {
                GameDefine.AccesoriesType type = (GameDefine.AccesoriesType)i;
                VehicleAccessoriesController controller = null;

                if (!m_accessories.ContainsKey(type.ToString()))
                {
                    GameObject obj = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "VehicleAccessories");
                    Transform t = obj.transform;
                    t.gameObject.name = type.ToString();
                    RectTransform rectTransform = t.GetComponent<RectTransform>();
                    rectTransform.SetParent(m_vehiclesProductsContainer);
                    rectTransform.localScale = Vector3.one * 1.1f;
                    // Centers slot i in its column: i = 0 sits at 0.5 * 141.25 + 3 = 73.6 in the
                    // example above.
                    rectTransform.anchoredPosition = new Vector2((i + 0.5f) * width + kHorizonalMargin, -kHorizonalMargin);
                    controller = t.GetComponent<VehicleAccessoriesController>();
                    controller.onAccessoriesClick.AddListener(OnVehicleAccessoriesClicked);
                    m_accessories[type.ToString()] = controller;
                }
                else
                {
                    controller = m_accessories[type.ToString()];
                    // A slot hidden while a locked vehicle was shown is switched back on and
                    // refilled with the new vehicle's data.
                    controller.gameObject.SetActive(true);
                }

                controller.SetAccessoriesData(m_vehicleId, type);
            }
        }
        else
        {
            // Locked vehicles hide the cached slots rather than destroying them.
            foreach(KeyValuePair<string, VehicleAccessoriesController> item in m_accessories)
            {
                item.Value.gameObject.SetActive(false);
            }

            m_unlock.gameObject.SetActive(true);
        }
    }

	public bool enableMove
	{
		get { return m_enableMove; }
	}

	public void Initialize(int vehicleId)
	{
		m_vehicleId = vehicleId;
        CreateVehicleProducts();
	}
   
	/// <summary>
	/// Ignores requests while a toggle is in progress; the new id is stored now, but the slots are
	/// rebuilt only when OnVehicleProductsActionDown runs.
	/// </summary>
	public void ToggleTo(int vehicleId)
	{
		if(m_enableMove)
			return;

		m_enableMove = true;
        m_vehicleId = vehicleId;
		GetComponent<Animator>().SetTrigger("Down");

	}

    private void OnVehicleAccessoriesClicked(VehicleAccessoriesController product)
    {
        m_onAccessoriesClick.Invoke(product.accesoriesType);
    }

	/// <summary>
	/// No caller in this class; when run, it rebuilds the slots for the stored id and fires the Up
	/// trigger.
	/// </summary>
	private void OnVehicleProductsActionDown()
	{
        CreateVehicleProducts();
		GetComponent<Animator>().SetTrigger("Up");
	}

	/// <summary>
	/// Clears the flag set by ToggleTo so the next toggle is accepted.
	/// </summary>
	private void OnVehicleProductsActionUp()
	{
		m_enableMove = false;
	}

    private void OnDemostrateVehicle()
    {
        m_times = DataManager.GetInstance().user.times;

        // Demonstrate just once.
        if (m_times < 8)
        {
            // Raising times to 8 also takes DriveController.InitializeVehicleData off its branch
            // for times below 6.
            DataManager.GetInstance().user.times = 8;
            DataManager.GetInstance().Save();
        }

        m_onDemocleClick.Invoke();
    }

    private void OnBuyVehicle()
    {
        // The price is cached in m_price because the purchase happens later, in the confirmation
        // box callback.
        var price = Config.ConfigManager.GetInstance().VehicleShop.Query(item =>
        {
            return item.VehicleId == m_vehicleId;
        });

        m_price = price.Money;

        Transform canvas = FindObjectOfType<Canvas>().transform;
        GameObject dialog = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "MessageBox");
        RectTransform rectTransform = dialog.GetComponent<RectTransform>();
        rectTransform.SetParent(canvas.transform);
        rectTransform.localScale = Vector3.one;
        rectTransform.anchoredPosition3D = Vector3.zero;
        // Zero offsets make the dialog's rect match its anchors within the canvas.
        rectTransform.offsetMax = Vector2.zero;
        rectTransform.offsetMin = Vector2.zero;

        string content = Localization.GetInstance().GetText(59);
        MessageBoxController controller = dialog.GetComponent<MessageBoxController>();
        controller.content = string.Format(content, m_price);
        controller.onClick.AddListener(OnMessageBoxButtonClicked);
    }

    /// <summary>
    /// Refreshes every cached slot; the type argument is not used to filter.
    /// </summary>
    public void UpdateAccessories(GameDefine.AccesoriesType type)
    {
        foreach(KeyValuePair<string, VehicleAccessoriesController> item in m_accessories)
        {
            item.Value.UpdateInfo();
        }
    }

    /// <summary>
    /// Only Yes acts. With too little money a second box opens whose Yes leads to the shop;
    /// otherwise the vehicle is added and paid for before saving, so both changes are stored
    /// together.
    /// </summary>
    private void OnMessageBoxButtonClicked(MessageBoxController.ButtonType type)
    {
        if (type == MessageBoxController.ButtonType.Yes)
        {
            long money = DataManager.GetInstance().user.money;

            if (money < m_price)
            {
                Transform canvas = FindObjectOfType<Canvas>().transform;
                GameObject dialog = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "MessageBox");
                RectTransform rectTransform = dialog.GetComponent<RectTransform>();
                rectTransform.SetParent(canvas.transform);
                rectTransform.localScale = Vector3.one;
                rectTransform.anchoredPosition3D = Vector3.zero;
                rectTransform.offsetMax = Vector2.zero;
                rectTransform.offsetMin = Vector2.zero;

                MessageBoxController controller = dialog.GetComponent<MessageBoxController>();
                controller.content = Localization.GetInstance().GetText(57);
                controller.onClick.AddListener(OnButtonClicked);
            }
            else
            {
                DataManager.GetInstance().garage.AddNewVehicle(m_vehicleId);
                DataManager.GetInstance().user.money -= m_price;
                DataManager.GetInstance().Save();
                NotificationCenter.GetNotifictionCenter().Post("UPDATE_MONEY");
                m_onBuyVehicleClick.Invoke(m_vehicleId);
                // Rebuilds the panel for the same vehicle id after the purchase.
                CreateVehicleProducts();
            }
        }
    }

    /// <summary>
    /// Yes opens the shop dialog stretched over the canvas; any other answer does nothing.
    /// </summary>
    private void OnButtonClicked(MessageBoxController.ButtonType type)
    {
        if (type == MessageBoxController.ButtonType.Yes)
        {
            GameObject prefab = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "ShopDialog");
            RectTransform rectTransform = prefab.GetComponent<RectTransform>();
            rectTransform.SetParent(FindObjectOfType<Canvas>().transform);
            rectTransform.localScale = Vector3.one;
            rectTransform.anchoredPosition3D = Vector3.zero;
            rectTransform.offsetMax = Vector2.zero;
            rectTransform.offsetMin = Vector2.zero;
        }
    }

    public AccessoriesClickEvent onAccessoriesClick
    {
        get { return m_onAccessoriesClick; }
    }

    public BuyVehicleClickEvent onBuyVehicleClickEvent
    {
        get { return m_onBuyVehicleClick; }
    }

    public UnityEvent onDemoClickEvent
    {
        get { return m_onDemocleClick; }
    }
}
