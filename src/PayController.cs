/*
 * Runs an in-app purchase through a server and the Android activity, keeping one pay panel inside
 * a persistent object. Pay pauses the game, reads session data from the activity and requests
 * /user/init. A reply with code 0 stores a token and passes the returned url to the activity's pay
 * method. PayResult then either checks the payment via /pay/checkPay or gives up. Failures and the
 * check's answer close the panel and report through BuySecces, while code 1018 instead closes it
 * and shows a message box. Both requests share the retry counter m_getTimes.
 */
using Config;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PayController : MonoBehaviour {
    private IPayController m_delegate;
    private string m_productId;
    private string m_payItem;
    private string m_goodSmeta;
    private string m_token;
    /// <summary>
    /// Retry count shared by GET and payCheck. It is reset in Pay and before checkPay, so each
    /// request is repeated at most three more times after its first try.
    /// </summary>
    private int m_getTimes;
    private static PayController s_instance = null;
    public static PayController GetInstance()
    {
        if (s_instance == null)
        {
            // Builds a persistent [Pay] object holding this component and the stretched, hidden
            // panel. Naming the panel PayPanel is what lets OpenPanel and ClosePanel find it.
            GameObject gameObject = new GameObject("[Pay]");

            GameObject panel = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "PayPanel");
            panel.name = "PayPanel";
            RectTransform tran = panel.GetComponent<RectTransform>();
            tran.SetParent(gameObject.transform);
            tran.localScale = Vector3.one;
            tran.anchoredPosition3D = Vector3.zero;
            tran.offsetMax = Vector2.zero;
            tran.offsetMin = Vector2.zero;

            s_instance = gameObject.AddComponent<PayController>();
            DontDestroyOnLoad(gameObject);

            panel.SetActive(false);
        }

        return s_instance;

    }

    public void PayResult(string result)
    {
        int code;
        // Only the string "1" leads to the server check. Anything else fails TryParse or the
        // comparison and reports failure, including the enum name "fail" passed in from GET.
        if(int.TryParse(result, out code) && code == 1)
        {
            m_getTimes = 0;
            StartCoroutine(payCheck(AppConfig.serverUrl + "/pay/checkPay?token=" +m_token));
        }
        else
        {
            ClosePanel();
            // BuySecces is called on m_delegate, so SetDelegate must have been called before any
            // result arrives.
            m_delegate.BuySecces(false);
        }
    }

    public void Pay(string product_id,string price,string desc)
    {
        OpenPanel();
        m_getTimes = 0;
        m_productId = product_id;
        // Product "p1" at price "6" gives "p1*6*1"; goodSmeta repeats the description as
        // "desc*desc" and is URL-escaped when added to the query.
        m_payItem = product_id +"*"+price+"*1";
        m_goodSmeta = desc+"*"+desc;
        string getParams = string.Empty;
        using (AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject activity = cls.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            // getPayInfo must return JSON with sessionId, sessionType, openId, openKey, payToken,
            // pf and pfKey, which are copied into the /user/init query.
            getParams = activity.Call<string>("getPayInfo");
        }

        JsonData payInfo = JsonMapper.ToObject(getParams);

        getParams = "sessionId=" + payInfo["sessionId"] + "&sessionType=" + payInfo["sessionType"] + "&openId=" + payInfo["openId"]
        + "&openKey=" + payInfo["openKey"] + "&payToken=" + payInfo["payToken"] + "&pf=" + payInfo["pf"] + "&pfkey=" + payInfo["pfKey"] + "&payItem=" + m_payItem + "&goodSmeta=" + WWW.EscapeURL(m_goodSmeta);

        StartCoroutine(GET(AppConfig.serverUrl + "/user/init?" + getParams));

    }

    public void SetDelegate(IPayController controller)
    {
        m_delegate = controller;
    }

    void OpenPanel()
    {
        // Game time stays frozen while the panel is visible; ClosePanel sets it back to 1.
        Time.timeScale = 0f;
        gameObject.transform.FindChild("PayPanel").gameObject.SetActive(true);
    }

    void ClosePanel()
    {
        Time.timeScale = 1;
        gameObject.transform.FindChild("PayPanel").gameObject.SetActive(false);
    }

    IEnumerator GET(string url)
    {

        WWW www = new WWW(url);
        yield return www;


        if (www.error != null)
        {
            Debug.Log("error is :" + www.error);
            if (m_getTimes < 3)
            {
                m_getTimes++;
                StartCoroutine(GET(url));
            }
            else
            {
                PayResult(GameDefine.PayState.fail.ToString());
            }
        }
        else
        {
            Debug.Log("request ok");
            JsonData reply = LitJson.JsonMapper.ToObject(www.text);
            // Code 0 means success. Code 1018 shows an Ok box that leads back to login, and any
            // other code is retried the same way as a network error.
            if (int.Parse(reply["code"].ToString()) != 0)
            {
                if (int.Parse(reply["code"].ToString()) == 1018)
                {
                    ClosePanel();
                    GameObject msgBox = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "MessageBox");
                    RectTransform tran = msgBox.GetComponent<RectTransform>();
                    tran.SetParent(GameObject.Find("Canvas").transform);
                    tran.localScale = Vector3.one;
                    tran.anchoredPosition3D = Vector3.zero;
                    tran.offsetMax = Vector2.zero;
                    tran.offsetMin = Vector2.zero;
                    MessageBoxController controller = msgBox.GetComponent<MessageBoxController>();
                    controller.content = Localization.GetInstance().GetText(91); 
                    controller.messageBoxType = MessageBoxController.Type.Ok;
                    controller.onClick.AddListener(OnMessageBoxButtonClicked);
                }
                else
                {
                    Debug.Log("ret is :" + reply["result"]["ret"]);
                    Debug.Log("error is :" + reply["result"]["msg"]);
                    if (m_getTimes < 3)
                    {
                        StartCoroutine(GET(url));
                        m_getTimes++;
                    }
                    else
                    {
                        PayResult(GameDefine.PayState.fail.ToString());
                    }
                }
            }
            else
            {
                // The token is kept for the /pay/checkPay request that PayResult starts later.
                m_token = reply["result"]["token"].ToString();
                Debug.Log("url_params is :" + reply["result"]["url"]);
                using (AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                using (AndroidJavaObject activity = cls.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    activity.Call("pay", reply["result"]["url"].ToString());
                }
            }
        }
    }
    IEnumerator payCheck(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            Debug.Log("error is :" + www.error);
            if (m_getTimes < 3)
            {
                m_getTimes++;
                StartCoroutine(payCheck(url));
            }
            else
            {
                ClosePanel();
                m_delegate.BuySecces(false);
            }

        }
        else
        {
            // The panel closes on any reply that arrives. A ret of 0 reports success, and any
            // other ret reports failure.
            ClosePanel();
            JsonData reply = LitJson.JsonMapper.ToObject(www.text);
            if (int.Parse(reply["ret"].ToString()) == 0)
            {
                m_delegate.BuySecces(true);
            }
            else
            {
                m_delegate.BuySecces(false);
            }
        }
    }
    public void singleSupplement(string result)
    {
        // Money comes from the last matching shop item. With no match it adds 0 but still saves
        // and posts PAY_UPDATE_MONEY.
        int money = 0;
        Config.ConfigShopItem[] items = ConfigManager.GetInstance().Shop.QueryArray((Config.ConfigShopItem item) =>
        {
            return item.ProductId == result;
        });

        foreach (Config.ConfigShopItem item in items)
        {
            if (item.ProductId == result)
            {
                money = item.Money;
            }
        }
        DataManager.GetInstance().user.money += money;
        DataManager.GetInstance().Save();
        NotificationCenter.GetNotifictionCenter().Post ("PAY_UPDATE_MONEY");

    }
    void OnMessageBoxButtonClicked(MessageBoxController.ButtonType type)
    {
        // Yes is the only button of the Ok box opened for code 1018, and it calls cLogin on the
        // activity before loading the login scene.
        if (type == MessageBoxController.ButtonType.Yes)
        {
            using (AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject activity = cls.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                activity.Call("cLogin");
            }
            SceneManager.LoadScene("LoginForTencent");
        }
    }
}
