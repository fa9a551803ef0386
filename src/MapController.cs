/*
 * Builds the world map screen: wires the Garage and Menu buttons, fills the day and difficulty
 * labels from the current user, draws route progress and starts background music. ShowRoute turns
 * the current city and copy ids into one route index. It shows the points up to that index, moves
 * the marker to the last shown point, and fills one or two route line images. Every element is
 * found by child name under the Canvas picked in Awake.
 */
using UnityEngine;
using Config;
using UnityEngine.UI;

public class MapController : MonoBehaviour
{
    private Transform m_canvas;
    private Text m_dayText;
    private Text m_lvText;
    private GameObject m_mark;
    private Transform m_garage;

    void Awake()
    {
        // Uses whichever Canvas FindObjectOfType returns first; every later lookup is relative to
        // it.
        m_canvas = FindObjectOfType<Canvas>().transform;
    }

    void Start()
    {
        m_garage = m_canvas.FindChild("Garage");

        m_canvas
            .FindChild("Garage").
            GetComponent<Button>().
            onClick.
            AddListener(OnGarageButtonClicked);

        m_canvas
            .FindChild("Menu").
            GetComponent<Button>().
            onClick.
            AddListener(OnMainMenuButtonClicked);

        m_dayText = m_canvas.FindChild("Day").GetComponent<Text>();
        string daytips = Localization.GetInstance().GetText(18);
        // Text 18 is used as a format string, with the user's day filling its first placeholder.
        m_dayText.text = string.Format(daytips, DataManager.GetInstance().user.day);

        m_lvText = m_canvas.FindChild("Lv").GetComponent<Text>();
        int hardLv = DataManager.GetInstance().user.hardLv;
        // Only hard levels 1, 2 and 3 set a label; any other value leaves the text as it is in the
        // scene.
        if (hardLv == 1)
        {
            m_lvText.text = "关卡等级:简单";
        }
        else if (hardLv == 2)
        {
            m_lvText.text = "关卡等级:普通";
        }
        else if (hardLv == 3)
        {
            m_lvText.text = "关卡等级:困难";
        }

        ShowRoute();
        SoundManager.GetInstance().PlayBackgroundMusic("MudFace");
    }

    void OnGarageButtonClicked()
    {
        AssetLoader.LoadScene(AssetFamily.Scenes, "Garage");
    }

    void OnMainMenuButtonClicked()
    {
        // The dialog is parented to the map canvas and its offsets are zeroed, so it fills that
        // canvas.
        GameObject dialog = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "SystemDialogForTecent");
        RectTransform tran = dialog.GetComponent<RectTransform>();
        tran.SetParent(m_canvas);
        tran.localScale = Vector3.one;
        tran.offsetMin = Vector2.zero;
        tran.offsetMax = Vector2.zero;
    }

    void ShowRoute()
    {

        float[] fillAmounts = new float[] {
                0.14f, 0.17f, 0.19f, 0.22f, 0.25f, 0.29f,
                0.35f, 0.41f, 0.46f, 0.51f, 0.55f, 0.59f,
                0.62f, 0.65f, 0.664f, 0.69f, 0.72f, 0.73f,
                0.75f, 0.77f, 0.79f, 0.83f, 0.44f, 0.57f,
                0.69f, 0.78f, 0.84f
            };
        float max_x = 0f;
        float max_y = 0f;

        //当前地图关卡的序号
        int copy_sn = DataManager.GetInstance().copy.copyId % 10 - 1;

        int cityid = DataManager.GetInstance().copy.cityId;  //总地图序号
        // Three slots per city: cityId 2 with copyId 23 gives (2 - 1) * 3 + 2 = 5. Values above 26
        // are clamped to 26, the last index of fillAmounts.
        int curr_index = (cityid - 1) * 3 + copy_sn;   //总共有九个地图
        if (curr_index > 26)
        {
            curr_index = 26;
        }

        Transform map_list = m_canvas.FindChild("Route").FindChild("Point1").transform;

        // Points 0 to curr_index are shown and later ones hidden, so max_x and max_y end at the
        // position of point curr_index; for index 5 that is child 5.
        for (int i = 0; i < map_list.childCount - 1; i++)
        {
            if (curr_index >= i)
            {
                map_list.GetChild(i).gameObject.SetActive(true);
                max_x = map_list.GetChild(i).GetComponent<RectTransform>().localPosition.x;
                max_y = map_list.GetChild(i).GetComponent<RectTransform>().localPosition.y;
            }
            else
            {
                map_list.GetChild(i).gameObject.SetActive(false);
            }
        }

        // The point under the marker keeps its object active but hides its image.
        map_list.GetChild(curr_index).GetComponent<Image>().enabled = false;

        // From index 10 on, the marker's inner Point2 is turned 180 degrees about Y, mirroring it.
        if (curr_index >= 10)
        {
            m_canvas.FindChild("Route/Point1/Point2/Point2").GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 180, 0);
        }

        m_canvas.FindChild("Route/Point1/Point2").GetComponent<RectTransform>().localPosition = new Vector3(max_x, max_y, 0f);



        Transform map_fill = m_canvas.FindChild("Route").FindChild("Line").transform;

        if (curr_index <= 21)
        {
            map_fill.GetComponent<Image>().fillAmount = fillAmounts[curr_index];
        }
        else
        {
            //第21关是转折点
            map_fill.GetComponent<Image>().fillAmount = fillAmounts[21];
            m_canvas.FindChild("Route").FindChild("Line2").transform.GetComponent<Image>().fillAmount = fillAmounts[curr_index];

        }
    }
}
