/*
 * Shows one accessory slot of a vehicle in the upgrade UI: its icon, a level progress display, and
 * either the next upgrade's price or a max-level label. SetAccessoriesData stores the vehicle id
 * and accessory type, reads the max level from the garage data and calls UpdateInfo. Until that
 * happens, UpdateInfo returns at once because the id is still 0. Clicks on the Background button
 * are relayed through onAccessoriesClick with this controller as the argument.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class VehicleAccessoriesController : MonoBehaviour
{

    #region 内部类
    /// <summary>
    /// Listeners receive the controller that was clicked, so one handler can serve every slot.
    /// </summary>
    public class VehicleAccessoriesEvent : UnityEvent<VehicleAccessoriesController>{ }
    #endregion

    #region 常量定义
    //等级图标间隔距离
    private const float kProductLevelImagePadding = 1;
    #endregion

    #region 字段
    //配件图标
    [SerializeField]
    private Image m_icon;
    //消耗金钱文本
    [SerializeField]
    private Text m_moneyCostText;
    //升级到顶文本
    [SerializeField]
    private Text m_upToTopText;
    //展示配件等级的图片
    [SerializeField]
    private CellProgressController m_cellProgressController;
    //车辆ID和最大等级
    private int m_vehicleId = 0;
    /// <summary>
    /// Highest level of this accessory, read once in SetAccessoriesData.
    /// </summary>
    private int m_maxLevel = 0;
    //配件种类
    private GameDefine.AccesoriesType m_ccesoriesType = GameDefine.AccesoriesType.Engine;
    //车辆数据
    private VehicleData m_vehicleData = null;
    //配件点击事件
    private VehicleAccessoriesEvent m_onAccessoriesClick = new VehicleAccessoriesEvent();
    #endregion

    #region 属性
    //配件类型
    public GameDefine.AccesoriesType accesoriesType
    {
        get { return m_ccesoriesType; }
    }
    //配件点击事件
    public VehicleAccessoriesEvent onAccessoriesClick
    {
        get { return m_onAccessoriesClick; }
    }
    #endregion

    #region 方法
    //Unity中的Start回调方法
    private void Start()
    {
        // The Background child must carry a Button, and its clicks are forwarded to the event.
        Button button = transform.Find("Background").GetComponent<Button>();
        button.onClick.AddListener(OnItemButtonClicked);
    }

    //配件点击方法
    private void OnItemButtonClicked()
    {
        if (m_onAccessoriesClick != null)
        {
            m_onAccessoriesClick.Invoke(this);
        }
    }

    //设置车辆配件数据
    public void SetAccessoriesData(int vehicleId, GameDefine.AccesoriesType type)
    {
        //设置车辆数据和配件类型
        m_vehicleId = vehicleId;
        m_ccesoriesType = type;
        //获取车辆数据和配件的最大等级
        m_vehicleData = DataManager.GetInstance().garage.GetVehicle(m_vehicleId);
        m_maxLevel = m_vehicleData.GetAccessoriesMaxLevel(type);

        //更新配件数据
        UpdateInfo();
    }

    //更新配件信息
    public void UpdateInfo()
    {
        // An id of 0 means SetAccessoriesData has not run yet, so m_vehicleData is still unset.
        if (m_vehicleId == 0)
        {
            return;
        }

        //获取配件的当前等级
        int curLevel = m_vehicleData.GetAccessoriesLevel(accesoriesType);
        //进度条上展示的：当前最大等级。
        m_cellProgressController.SetValue(curLevel, m_maxLevel);
        //获取该配件下一等级（未满足时）或当前等级（已满级时）的用于展示的图标
        int showImageLevel = Mathf.Min(curLevel + 1, m_maxLevel);
        // The icon is for the next level until the maximum is reached. At level 2 of 5 the level 3
        // icon is shown, and at 5 of 5 the level 5 icon.
        string imageName = m_vehicleData.GetAccessoriesIcon(accesoriesType, showImageLevel);
        // Gun, Boost and Armor icons come from the per-vehicle sheet named Vehicle plus the id,
        // for example Vehicle7 for id 7. Wheel icons come from the shared Wheel sheet, and any
        // other type loads a standalone sprite.
        if (accesoriesType == GameDefine.AccesoriesType.Gun || accesoriesType == GameDefine.AccesoriesType.Boost || accesoriesType == GameDefine.AccesoriesType.Armor)
        {
            m_icon.sprite = AssetLoader.LoadSpriteFromSpriteSheet(AssetFamily.ImageVehicle, string.Format("Vehicle{0}", m_vehicleId), imageName);
        }
        else if (accesoriesType == GameDefine.AccesoriesType.Wheels)
        {
            m_icon.sprite = AssetLoader.LoadSpriteFromSpriteSheet(AssetFamily.ImageVehicle, "Wheel", imageName);
        }
        else
        {
            m_icon.sprite = AssetLoader.LoadSprite(AssetFamily.ImageVehicle,imageName);
        }

        
        if (curLevel < m_maxLevel)
        {
            //当前不满级时，展示：所需金额、配件图片（下一等级的）
            m_moneyCostText.transform.parent.gameObject.SetActive(true);
            // The price text's parent is shown as a group while the max-level label is hidden. The
            // max-level branch below reverses both.
            m_upToTopText.transform.gameObject.SetActive(false);

            //计算所需金额
            int priceValue = m_vehicleData.GetAccessoriesPrice(accesoriesType, showImageLevel);
            // The price is for showImageLevel, the next level. Its colour depends on whether user
            // money covers it, and money exactly equal to the price counts as enough.
            m_moneyCostText.text = priceValue.ToString();
            //金钱足够时文本颜色与不足时产生区别
            if (DataManager.GetInstance().user.money >= priceValue)
            {
                m_moneyCostText.color = new Color(210f / 255, 198f / 255, 152f / 255, 1);
            }
            else
            {
                m_moneyCostText.color = new Color(154f / 255, 142f / 255, 122f / 255, 1);
            }

        }
        else
        {
            //满级时，展示：完成配件图片
            m_moneyCostText.transform.parent.gameObject.SetActive(false);
            m_upToTopText.transform.gameObject.SetActive(true);

            m_upToTopText.text = Localization.GetInstance().GetText(32);//MAX
            m_upToTopText.color = new Color(225f / 255, 201f / 255, 0.5288889f, 1);
        }
    }
    #endregion

}
