/*
 * Labels a site marker with a city name taken from the current copy id. copyId packs the city in
 * the ten-thousands and the site below, so 30002 is city 3, site 2. A Start marker on site 1 shows
 * that city's name. Any other marker on site 3 shows the next city's name, wrapping from city 9 to
 * text 46. Every other site shows text 85.
 */
using UnityEngine;
using UnityEngine.UI;
using GameDefine;
using Config;

public class SiteController : MonoBehaviour {

    [SerializeField]
    private SiteState m_siteState = SiteState.Start;

    private Transform m_canvas;
    private Text m_city;
    private int cityId;
    private int siteId;

	void Awake () 
    {
        // The label is found by name under the "Canvas" child, which must exist before Start
        // writes to it.
        m_canvas = transform.FindChild("Canvas");
        m_city = m_canvas.FindChild("city").GetComponent<Text>();
        
	}

	// Use this for initialization
	void Start () 
    {
        // For copyId 90001, the city is 9 and the site is 1.
        cityId = DataManager.GetInstance().copy.copyId / 10000;
        siteId = DataManager.GetInstance().copy.copyId % 10000;
        if (m_siteState == SiteState.Start)
        {
            // Continuing the example, city 9 on site 1 under the Start branch shows text 94.
            if(siteId==1)
            {
                // A city outside 1 to 9 matches no case and leaves the label text as it was.
                switch (cityId)
                {
                    case 1:
                        m_city.text = Localization.GetInstance().GetText(46);
                        break;
                    case 2:
                        m_city.text = Localization.GetInstance().GetText(47);
                        break;
                    case 3:
                        m_city.text = Localization.GetInstance().GetText(48);
                        break;
                    case 4:
                        m_city.text = Localization.GetInstance().GetText(49);
                        break;
                    case 5:
                        m_city.text = Localization.GetInstance().GetText(50);
                        break;
                    case 6:
                        m_city.text = Localization.GetInstance().GetText(51);
                        break;
                    case 7:
                        m_city.text = Localization.GetInstance().GetText(52);
                        break;
                    case 8:
                        m_city.text = Localization.GetInstance().GetText(53);
                        break;
                    case 9:
                        m_city.text = Localization.GetInstance().GetText(94);
                        break;
                }
            }
            else
            {
                m_city.text = Localization.GetInstance().GetText(85);
            }
            
        }
        else
        {
            // These text ids are shifted one city along from the Start branch, so city 2 on site 3
            // shows text 48, the name the Start branch uses for city 3.
            if (siteId == 3)
            {
               // As above, a city outside 1 to 9 leaves the label unchanged.
               switch (cityId)
                {
                    case 1:
                        m_city.text = Localization.GetInstance().GetText(47);
                        break;
                    case 2:
                        m_city.text = Localization.GetInstance().GetText(48);
                        break;
                    case 3:
                        m_city.text = Localization.GetInstance().GetText(49);
                        break;
                    case 4:
                        m_city.text = Localization.GetInstance().GetText(50);
                        break;
                    case 5:
                        m_city.text = Localization.GetInstance().GetText(51);
                        break;
                    case 6:
                        m_city.text = Localization.GetInstance().GetText(52);
                        break;
                    case 7:
                        m_city.text = Localization.GetInstance().GetText(53);
                        break;
                    case 8:
                        m_city.text = Localization.GetInstance().GetText(94);
                        break;
                    case 9:
                        m_city.text = Localization.GetInstance().GetText(46);
                        break;
                }
            }
            else
            {
                m_city.text = Localization.GetInstance().GetText(85);
            }
        }
        
        
	}
	
}
