/*
 * Fills the end-of-run result dialog and turns the run's distance, zombie hits and average speed
 * into cash. SetDistances, SetZombiesHit and SetAverageSpeed each add their cash to m_totalCash
 * and refresh the total text, so calling one of them twice counts it twice. Nothing is saved until
 * the Garage or PickCar button is clicked. That click advances the day, adds the cash to the
 * user's money, saves, and loads the Garage scene. SetScreenShot stores a sprite that
 * OnScreenShotClicked can open in a share dialog on supported platforms.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ResultDialogController : ViewController
{
  /// <summary>
  /// This is the sum of the three cash amounts, and it is added to the user's money only in
  /// OnGarageButtonClicked.
  /// </summary>
  private int m_totalCash;

  private Transform m_background;
  private Transform m_packBackground;

  [SerializeField]
  private Text m_shareText;
  private string m_platform = "unknown";

  private Sprite m_screenShot = null;

  private Text m_DistancesCash;
  private Text m_ZombiesHitCash;
  private Text m_AverageSpeedCash;
  private Text m_TotalCashValue;

  void Awake()
  {
    m_platform = MSDKForAndroid.GetInstance().GetCurrentPlatform();

    m_background = transform.Find("Background/Background");
    m_packBackground = transform.Find("Background/PackBackground");

    m_DistancesCash = m_background.Find("DistancesCash/Text").GetComponent<Text>();
    m_ZombiesHitCash = m_background.Find("ZombiesHitCash/Text").GetComponent<Text>();
    m_AverageSpeedCash = m_background.Find("AverageSpeedCash/Text").GetComponent<Text>();
    m_TotalCashValue = m_background.Find("TotalCashValue/Text").GetComponent<Text>();

    // The share text is hidden when the platform is unknown.
    if(m_platform.Equals("unknown")){
      m_shareText.gameObject.SetActive(false);
    }
  }

  void Start()
  {
    m_background.FindChild("Garage").GetComponent<Button>().onClick.AddListener(OnGarageButtonClicked);
    m_packBackground.FindChild("PickCar").GetComponent<Button>().onClick.AddListener(OnGarageButtonClicked);
  }

  void OnDestroy()
  {
    // Normal time scale is restored when the dialog is destroyed, so a changed scale does not
    // carry into the next scene.
    if (Time.timeScale != 1f)
    {
      Time.timeScale = 1f;
    }
  }

  private void OnGarageButtonClicked()
  {
    // The day and money change before Save so that both are stored before the scene switch.
    DataManager.GetInstance().user.day += 1;
    DataManager.GetInstance().user.money += m_totalCash;
    DataManager.GetInstance().Save();
    AssetLoader.LoadScene(AssetFamily.Scenes, "Garage");
  }

  public void SetDay(int day)
  {
    string text = Localization.GetInstance().GetText(18);
    SetText("Day", string.Format(text, day));
  }

  public void SetDistances(float distance, float totalDistance)
  {
    string text = Localization.GetInstance().GetText(19);
    SetText("DistancesValue", string.Format(text, distance));

    if (DataManager.GetInstance().user.pattern == 1)
    {
      Transform foreground = m_background.FindChild("Progress").FindChild("Foreground");
      // The bar fill is the run's share of the total distance, capped at 1.
      foreground.localScale = new Vector3(Mathf.Min(1f, distance / totalDistance), 1f, 1f);

      Transform tra = m_background.FindChild("Progress").FindChild("Cursor");
      Vector3 pos = tra.localPosition;
      // The cursor marks the stored history distance as a share of the total: a share of 0 puts it
      // at -162.5 and a share of 1 at 162.5.
      pos.x = 325f * (Mathf.Min(1f, DataManager.GetInstance().copy.historyDistance / totalDistance) - 0.5f);
      tra.localPosition = pos;
      // The history is overwritten only after the cursor has been placed from the old value.
      DataManager.GetInstance().copy.historyDistance = distance;
    }
    float distanceCashF = 0f;
    VehicleData vehicle = DataManager.GetInstance().garage.selectedVehicle;
    CopyData copy = DataManager.GetInstance().copy;

    if (vehicle != null && copy != null)
    {
      // Each unit of distance beyond 40 earns 1.2 extra. With both ratios at 1, distance 50 gives
      // 50 + 10 * 1.2 = 62, rounded up. With no selected vehicle or no copy data, the cash is 0.
      if (distance <= 40)
      {
        distanceCashF = distance * vehicle.moneyMultiRatio * copy.moneyMultiRatio;
      }
      else
      {
        distanceCashF = (distance + (distance - 40) * 1.2f) * vehicle.moneyMultiRatio * copy.moneyMultiRatio;
      }
    }

    m_totalCash += Mathf.CeilToInt(distanceCashF);
    m_DistancesCash.text = Mathf.CeilToInt(distanceCashF).ToString();
    UpdateTotalCash();
  }

  public void SetZombiesHit(float zombiesHit)
  {
    string text = Localization.GetInstance().GetText(21);
    int zombiesHitCash = 0;
    VehicleData vehicle = DataManager.GetInstance().garage.selectedVehicle;
    CopyData copy = DataManager.GetInstance().copy;

    if (vehicle != null && copy != null)
    {
      // Each hit earns three times both ratios, rounded up. For example, 5 hits at ratios 1 and
      // 1.5 give 22.5, which shows as 23.
      zombiesHitCash = Mathf.CeilToInt(zombiesHit*3 * vehicle.moneyMultiRatio * copy.moneyMultiRatio);
      m_totalCash += zombiesHitCash;
    }
    SetText("ZombiesHitValue", string.Format(text, zombiesHit));
    m_ZombiesHitCash.text = zombiesHitCash.ToString();
    UpdateTotalCash();
  }

  public void SetAverageSpeed(float speed)
  {
    string text = Localization.GetInstance().GetText(22);
    // The displayed value is speed times 21.6, so 10 becomes 216. The cash uses the raw speed
    // times the vehicle ratio only.
    float displaySpeed = speed * 3.6f * 6f;
    int speedCash = 0;

    VehicleData vehicle = DataManager.GetInstance().garage.selectedVehicle;
    if (vehicle != null)
    {
      speedCash = Mathf.CeilToInt(speed  * vehicle.moneyMultiRatio);
      m_totalCash += speedCash;
    }

    SetText("AverageSpeedValue", string.Format(text, displaySpeed));
    m_AverageSpeedCash.text = speedCash.ToString();
    UpdateTotalCash();
  }

  private void UpdateTotalCash()
  {
    m_TotalCashValue.text = m_totalCash.ToString();
  }

  private void SetText(string name, string text)
  {
    // The child is looked up by name under the main background on every call.
    m_background.FindChild(name).GetComponent<Text>().text = text;
  }

  public void SetScreenShot(Sprite screen)
  {
    Transform t = m_packBackground.Find("Frame/ScreenShot");
    Image image = t.GetComponent<Image>();
    image.sprite = screen;
    m_screenShot = screen;
  }

  void OnScreenShotClicked()
  {
    // Sharing needs a screenshot and a platform other than unknown or wx.
    if ((null != m_screenShot) && !m_platform.Equals("unknown") && !m_platform.Equals("wx"))
    {
      GameObject obj = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "ShareScreenShotDialog");
      RectTransform objTrans = obj.GetComponent<RectTransform>();

      // 设置obj为当前UI Canvas的子物体
      objTrans.SetParent(FindObjectOfType<Canvas>().transform);

      // Scale and offsets are reset after reparenting so the dialog sits at its anchors in canvas
      // space.
      objTrans.localScale = Vector3.one;
      objTrans.anchoredPosition3D = Vector3.zero;
      objTrans.offsetMax = Vector2.zero;
      objTrans.offsetMin = Vector2.zero;

      //改变提示框的图片
      ShareScreenShotDialogController dialog = obj.GetComponent<ShareScreenShotDialogController>();
      dialog.SetScreenShot(m_screenShot);
    }
  }
}
