/*
 * Holds the player's language choice, persisted in PlayerPrefs under the "localization" key. Turns
 * text ids from the language and shop-text config tables into display strings, passing Arabic text
 * through the right-to-left converter. The plain singleton is created on first use, and the
 * localization property reads the stored choice lazily.
 */
using UnityEngine;
using Config;

public class Localization
{
    GameDefine.LocalizationType m_localization = GameDefine.LocalizationType.None;

    static Localization s_instance = null;

    public static Localization GetInstance()
    {
        if (s_instance == null)
        {
            s_instance = new Localization();
        }
        return s_instance;
    }

    public  GameDefine.LocalizationType localization
    {
        get
        {
            // None marks the value as not yet loaded; a missing key falls back to Chinese.
            if (m_localization == GameDefine.LocalizationType.None)
            {
                m_localization = (GameDefine.LocalizationType)PlayerPrefs.GetInt("localization", (int)GameDefine.LocalizationType.Chinese);
            }
            return m_localization;
        }
        set
        {
            // Writes PlayerPrefs only when the value actually changes.
            if (m_localization != value)
            {
                m_localization = value;
                PlayerPrefs.SetInt("localization", (int)m_localization);
            }
        }
    }

    public string localizationCode
    {
        get
        {
            // English gives "en", Arabic gives "ar", and Chinese or any other value keeps "cn".
            string code = "cn";
            switch(localization)
            {
                case GameDefine.LocalizationType.English:
                    code = "en";
                    break;
                case GameDefine.LocalizationType.Arabic:
                    code = "ar";
                    break;
                case GameDefine.LocalizationType.Chinese:
                default:
                    break;
            }
            return code;
        }
    }

    //根据语言类型获取文字
    public string GetText(int textId)
    {
        ConfigLanguageItem configLanguageItem = ConfigManager.GetInstance().Language.Query(textId);
        // An id with no config row yields the fixed marker string instead of null.
        if (configLanguageItem == null)
        {
            return "[UNKNOWN]";
        }
        else
        {
            string text = "";

            if (m_localization == GameDefine.LocalizationType.Arabic)
                text = RTLService.RTL.ConvertWordWrap (configLanguageItem.Text, 0, RTLService.RTL.NumberFormat.Context);
            else
                text = configLanguageItem.Text;

            return text;
        }
    }

	public string GetShopText(int textId)
	{
        // Same lookup and Arabic handling as GetText, but against the shop-text table.
        ConfigShopTextItem configItem = Config.ConfigManager.GetInstance().ShopText.Query (textId);
		if (configItem == null)
		{
			return "[UNKNOWN]";
		}
		else
		{
			string text = "";
            if (m_localization == GameDefine.LocalizationType.Arabic)
                text = RTLService.RTL.ConvertWordWrap (configItem.Text, 0, RTLService.RTL.NumberFormat.Context);
            else
                text = configItem.Text;
			return text;
		}
	}

}
