/*
 * Daily sign-in dialog that waits for the server time before building its grid. It compares the
 * server day number with the day of the last sign-in. It resets the streak when more than one day
 * has passed, or when a finished week is followed by a new day. It then lays out seven tiles,
 * greying out every tile after the first unless exactly one day has passed and the tile is within
 * the streak. Clicking a tile advances the saved streak, credits the coins and saves the fetched
 * server time as the last sign-in time.
 */
using UnityEngine;
using UnityEngine.Events;
using GameDefine;
using UnityEngine.SceneManagement;
using Config;
using UnityEngine.UI;

public class SignDialogController : ViewController {
    [SerializeField]
    private Transform m_background;
    [SerializeField]
    private Text m_titleText;
    [SerializeField]
    private Transform m_close;
    private int m_money;
    private int m_signId;
    /// <summary>
    /// Holds the saved last sign-in time until the server callback replaces it with the current
    /// server time, which OnSignClicked then saves.
    /// </summary>
    private long signTime; 
    private UnityEvent m_onSignSuccess;

    private void Awake()
    {
        m_onSignSuccess = new UnityEvent();

        m_close.GetComponent<Button>().onClick.AddListener(OnCloseClicked);
        signTime = DataManager.GetInstance().user.signTime;

    }

    void Start () 
    {
        Service.GetInstance().getSeverTime(delegate(long time)
        {
            
            // Day numbers come from shifting each time by 57600 seconds and dividing by 86400. For
            // example, time 230400 and signTime 57600 give 2 - 0 = 2, which is more than 1, so the
            // streak restarts at 1.
            if ((time - 57600) / 86400 - (signTime - 57600) / 86400 > 1)
            {
                DataManager.GetInstance().user.signId = 1;
                DataManager.GetInstance().Save();
            }
            else if (DataManager.GetInstance().user.signId >= 8 && (time - 57600) / 86400 - (signTime - 57600) / 86400 >= 1)
            {
                DataManager.GetInstance().user.signId = 1;
            }

            m_signId = DataManager.GetInstance().user.signId;
            // Four tiles form the top row at x = -270, -90, 90 and 270 with y = 55. Three form the
            // bottom row at x = -180, 0 and 180 with y = -120.
            for (int i = 0; i < 7; ++i)
            {
                GameObject gameObject = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "Sign");
                RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
                rectTransform.SetParent(m_background);
                rectTransform.localScale = Vector3.one;

                if (i < 4)
                {

                    rectTransform.anchoredPosition3D = new Vector3(-270 + 180 * i, 55, 0);
                }
                else
                {
                    rectTransform.anchoredPosition3D = new Vector3(-180 + 180 * (i - 4), -120, 0);
                }
                SignController controller = rectTransform.GetComponent<SignController>();
                controller.signId = i + 1;
                // The first tile is never greyed out here. Other tiles stay clickable only when
                // exactly one day has passed and their id is at most the current streak.
                if (i > 0)
                {

                    if ((time - 57600) / 86400 - (signTime - 57600) / 86400 != 1 || controller.signId > m_signId)
                    {
                        gameObject.transform.FindChild("Button").GetComponent<Button>().interactable = false;

                    }
                }

                // Days already signed show the done mark in place of the button.
                if (controller.signId < m_signId)
                {
                    gameObject.transform.FindChild("Button").gameObject.SetActive(false);
                    gameObject.transform.FindChild("ok").gameObject.SetActive(true);
                }
                controller.onItemClick.AddListener(OnSignClicked);
            }
            m_titleText.text = Localization.GetInstance().GetText(92);
            // The server time is stored only after the grid is built, so the comparisons above use
            // the saved value.
            signTime = time;
        });
    }

    private void OnSignClicked(int id, int money)
    {
        // The streak advances by one whichever tile was clicked. The coins reported by the tile
        // are added, and the server time captured in Start becomes the saved last sign-in time,
        // with a save after each step.
        DataManager.GetInstance().user.signId++;
        DataManager.GetInstance().Save();
        m_money = money;
        Config.ConfigSignItemItem item = Config.ConfigManager.GetInstance().SignItem.Query(id);
        string text = Config.ConfigManager.GetInstance().ShopText.Query(item.Desc).Text;
        DataManager.GetInstance().user.money += money;
        DataManager.GetInstance().Save();
        NotificationCenter.GetNotifictionCenter().Post("PAY_UPDATE_MONEY");
        DataManager.GetInstance().user.signTime = signTime;
        DataManager.GetInstance().Save();
    }


    private void OnCloseClicked()
    {
        DestroySelf();
    }

}
