/*
 * One day tile in the sign-in grid. Setting signId fills its reward and day text from the sign
 * config. A click reports the id and coin amount, then swaps the sign button for the done mark.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SignController : MonoBehaviour 
{
	[SerializeField]
	private Text m_dayText;
    [SerializeField]
    private Image m_ok;
    [SerializeField]
    private Transform m_sign;
    [SerializeField]
    private Text m_addmoney;

	public class ItemClickEvent : UnityEvent<int, int>
	{
	}

	private  ItemClickEvent m_onItemClick;
	private int m_signId;
	private int m_money;

	private void Awake()
	{
        m_onItemClick = new ItemClickEvent();

    }

	// Use this for initialization
	void Start () 
	{
		m_sign.GetComponent<Button> ().onClick.AddListener (OnItemClick);
	}

	private void OnItemClick()
	{
		// The event is raised before the visuals change. Hiding the sign object afterwards keeps
		// the tile from being clicked a second time.
		m_onItemClick.Invoke (signId,m_money);
		m_ok.gameObject.SetActive (true);
		m_sign.gameObject.SetActive (false);
	}

	public ItemClickEvent onItemClick
	{
		get
		{
			return m_onItemClick;
		}
	}

	public int signId
	{
		get
		{
			return m_signId;
		}
		set
		{
			// Setting the same id again does nothing. An id missing from the config leaves the
			// tile unchanged.
			if (m_signId != value)
			{
                Config.ConfigSignItemItem item = Config.ConfigManager.GetInstance().SignItem.Query(value);
				if (item == null)
				{
					return;
				}
               
                m_addmoney.text = string.Format("+{0}",item.Money);
                m_dayText.text = Localization.GetInstance().GetShopText(item.Desc);
				m_signId = value;
				m_money = item.Money;

			}
		}
	}
}
