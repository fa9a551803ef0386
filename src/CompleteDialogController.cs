/*
 * Shows the end-of-stage summary, builds a cash reward from distance, zombies hit and average
 * speed, and moves the run forward when the player confirms. The three Set methods each add their
 * cash to m_totalCash and refresh the total label. Pressing Ok or PickCar advances the day, pays
 * the total, in one mode moves copyId to the next stage or city, saves and loads the Garage scene.
 * Stage ids are read as cityId×10000 plus a stage number, with stage 3 ending a city.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 通关结算界面控制器
/// </summary>
public class CompleteDialogController : MonoBehaviour 
{
	private Transform m_background;
	private Transform m_packBackground;
	private Text m_arrive;
	private Text m_DistancesCash;
	private Text m_ZombiesHitCash;
	private Text m_AverageSpeedCash;
	private Text m_TotalCashValue;
	// 总资金
	private int m_totalCash = 0;
	/// <summary>
	/// Share label, hidden in Awake when the platform reports "unknown".
	/// </summary>
	[SerializeField]
	private Text m_shareText = null;

	/// <summary>
	/// Last screenshot given to SetScreenShot; the share dialog is opened only when it is set.
	/// </summary>
	private Sprite m_screenShot = null;

	private string m_platform = "unknown";

	/// <summary>
	/// 初始化
	/// </summary>
	void Awake()
	{
		// The platform is read before anything else, because the share checks in Awake and
		// OnScreenShotClicked compare it with "unknown".
		m_platform = MSDKForAndroid.GetInstance().GetCurrentPlatform();
		m_background = transform.FindChild("Background/Background");
		m_packBackground = transform.FindChild("Background/PackBackground");
		m_arrive = m_background.FindChild("Arrive").GetComponent<Text>();
		m_DistancesCash = m_background.Find("DistancesCash/Text").GetComponent<Text>();
		m_ZombiesHitCash = m_background.Find("ZombiesHitCash/Text").GetComponent<Text>();
		m_AverageSpeedCash = m_background.Find("AverageSpeedCash/Text").GetComponent<Text>();
		m_TotalCashValue = m_background.Find("TotalCashValue/Text").GetComponent<Text>();
		if (m_platform.Equals("unknown"))
		{
			m_shareText.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// 开始
	/// </summary>
	void Start()
	{
		// 根据情况显示不同的结语
		m_background.FindChild("Ok").GetComponent<Button>().onClick.AddListener(OnOkButtonClicked);
		m_packBackground.FindChild("PickCar").GetComponent<Button>().onClick.AddListener(OnOkButtonClicked);
		// Splits copyId: 20003 gives stage 3 of city 2, so the text with id 48 is shown; a city id
		// outside 1..9 leaves the label unchanged.
		int copyId = DataManager.GetInstance().copy.copyId % 10000;
		if (copyId == 3)
		{
			int cityId = DataManager.GetInstance().copy.copyId / 10000;
			switch (cityId)
			{
			case 1:
				m_arrive.text = Localization.GetInstance().GetText(47);
				break;
			case 2:
				m_arrive.text = Localization.GetInstance().GetText(48);
				break;
			case 3:
				m_arrive.text = Localization.GetInstance().GetText(49);
				break;
			case 4:
				m_arrive.text = Localization.GetInstance().GetText(50);
				break;
			case 5:
				m_arrive.text = Localization.GetInstance().GetText(51);
				break;
			case 6:
				m_arrive.text = Localization.GetInstance().GetText(52);
				break;
			case 7:
				m_arrive.text = Localization.GetInstance().GetText(53);
				break;
			case 8:
				m_arrive.text = Localization.GetInstance().GetText(94);
				break;
			case 9:
				m_arrive.text = Localization.GetInstance().GetText(46);
				break;
			}
		}
		else
		{
			// Any stage other than 3 gets text 85.
			m_arrive.text = Localization.GetInstance().GetText(85);
		}
	}

	void OnDestroy()
	{
		// Restores normal time speed, so slowed or paused game time does not carry over after this
		// dialog is destroyed.
		if (Time.timeScale != 1.0f)
		{
			Time.timeScale = 1.0f;
		}
	}

	/// <summary>
	/// 确定按钮被点击
	/// </summary>
	void OnOkButtonClicked()
	{
		DataManager.GetInstance().user.day++;
		// Pays the total gathered so far, so any Set call that has not run by now adds nothing.
		DataManager.GetInstance().user.money += m_totalCash;
		if (DataManager.GetInstance().user.pattern == 1)
		{
			// With pattern 1: 20002 becomes 20003; 20003 becomes 30001; city 9 becomes 10001 and
			// hardLv rises while hardLv is below 3, otherwise the city id becomes 10 and copyId
			// 100001.
			if (DataManager.GetInstance().copy.copyId % 10000 != 3)
			{
				DataManager.GetInstance().copy.copyId++;
			}
			else
			{
				int cityId = DataManager.GetInstance().copy.cityId;
				if (cityId < 9)
				{
					cityId++;
					DataManager.GetInstance().copy.copyId = cityId * 10000 + 1;
				}
				else
				{
					if (DataManager.GetInstance().user.hardLv < 3)
					{
						cityId = 1;
						DataManager.GetInstance().copy.copyId = cityId * 10000 + 1;
						DataManager.GetInstance().user.hardLv++;
					}
					else
					{
						cityId++;
						DataManager.GetInstance().copy.copyId = cityId * 10000 + 1;
					}
				}
			}
			// Clears the stored history distance only in pattern 1, after copyId has been moved.
			DataManager.GetInstance().copy.ClearHistoryDistance();
		}
		DataManager.GetInstance().Save();
		// 回到主界面
		AssetLoader.LoadScene(AssetFamily.Scenes, "Garage");
	}
	
	/// <summary>
	/// 设置距离
	/// </summary>
	/// <param name="totalDistance"></param>
	public void SetDistances(float totalDistance)
	{
		string text = Localization.GetInstance().GetText(19);
		float cash = 0.0f;
		VehicleData vehicleData = DataManager.GetInstance().garage.selectedVehicle;
		CopyData copyData = DataManager.GetInstance().copy;
		if (vehicleData != null && copyData != null)
		{
			// Distance beyond 40 earns an extra 1.2 per unit: 50 with both ratios at 1 gives
			// 50+10×1.2=62 cash; 40 gives 40.
			if (totalDistance <= 40)
			{
				cash = totalDistance * vehicleData.moneyMultiRatio * copyData.moneyMultiRatio;
			}
			else
			{
				cash = (totalDistance + (totalDistance - 40) * 1.2f) * vehicleData.moneyMultiRatio * copyData.moneyMultiRatio;
			}
		}
		// Cash is rounded up and added even when it stays 0 because vehicle or copy data is
		// missing; calling this twice adds twice.
		m_totalCash += Mathf.CeilToInt(cash);
		UpdateTotalCash();
		SetText("DistancesValue", string.Format(text, totalDistance));
		m_DistancesCash.text = string.Format("{0}", Mathf.CeilToInt(cash).ToString());
	}
	
	/// <summary>
	/// 设置撞击收入
	/// </summary>
	/// <param name="zombiesHit"></param>
	public void SetZombiesHit(float zombiesHit)
	{
		string text = Localization.GetInstance().GetText(21);
		int cash = 0;
		VehicleData vehicleData = DataManager.GetInstance().garage.selectedVehicle;
		CopyData copyData = DataManager.GetInstance().copy;
		if (vehicleData != null && copyData != null)
		{
			// Three per hit times both ratios, rounded up: 10 hits with ratios 1.5 and 1 give 45.
			cash = Mathf.CeilToInt(zombiesHit * 3 * vehicleData.moneyMultiRatio * copyData.moneyMultiRatio);
			m_totalCash += cash;
		}
		SetText("ZombiesHitValue", string.Format(text, zombiesHit));
		m_ZombiesHitCash.text = cash.ToString();
		UpdateTotalCash();
	}
	
	/// <summary>
	/// 设置均速价格
	/// </summary>
	/// <param name="speed"></param>
	public void SetAverageSpeed(float speed)
	{
		string text = Localization.GetInstance().GetText(22);
		// The speed is scaled by 3.6×6 before display and pricing: 10 becomes 216, so the shown
		// value is the scaled one, and only the vehicle's ratio applies to the cash.
		speed = speed * 3.6f * 6;
		int cash = 0;
		VehicleData vehicleData = DataManager.GetInstance().garage.selectedVehicle;
		if (vehicleData != null)
		{
			cash = Mathf.CeilToInt(speed * vehicleData.moneyMultiRatio);
			m_totalCash += cash;
		}
		SetText("AverageSpeedValue", string.Format(text, speed));
		m_AverageSpeedCash.text = string.Format("{0}", cash.ToString());
		UpdateTotalCash();
	}

	/// <summary>
	/// 更新总价格
	/// </summary>
	private void UpdateTotalCash()
	{
		m_TotalCashValue.text = string.Format("{0}", m_totalCash.ToString());
	}
	
	/// <summary>
	/// 设置文本
	/// </summary>
	/// <param name="name"></param>
	/// <param name="text"></param>
	private void SetText(string name, string text)
	{
		// Looks up the named child under the background each time it is called and writes its
		// Text.
		m_background.FindChild(name).GetComponent<Text>().text = text;
	}

	public void SetScreenShot(Sprite screen)
	{
		// The sprite goes into the PickCar panel's frame and is kept for sharing.
		Transform screenShot = m_packBackground.Find("Frame/ScreenShot");
		screenShot.GetComponent<Image>().sprite = screen;
		m_screenShot = screen;
	}

	private void OnScreenShotClicked()
	{
		if (m_screenShot != null && !m_platform.Equals("unknown"))
		{
			GameObject share = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "ShareScreenShotDialog");
			
			RectTransform sharetRect = share.GetComponent<RectTransform>();
			// The share dialog fills the first Canvas found by type and is handed the stored
			// screenshot.
			sharetRect.SetParent(FindObjectOfType<Canvas>().transform);
			sharetRect.localScale = Vector3.one;
			sharetRect.anchoredPosition3D = Vector3.zero;
			sharetRect.offsetMax = Vector2.zero;
			sharetRect.offsetMin = Vector2.zero;

			ShareScreenShotDialogController controller = share.GetComponent<ShareScreenShotDialogController>();
			controller.SetScreenShot(m_screenShot);
		}
	}
}
