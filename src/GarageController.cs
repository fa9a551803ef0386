/*
 * Drives the garage screen. Awake reads the saved user, copy and garage data, finds the UI objects
 * by path and picks the starting vehicle index. Start wires the buttons, fills the money label,
 * shows the first vehicle and, for the saved times values 6 and 7, adds guide overlays. The index
 * m_vehicleIndex into m_vehicles is the shared state: the arrow handlers move it, then keep the
 * show controller, the bottom panel and Board's info panel on the same vehicle. The Go, Map and
 * Demo handlers store the chosen vehicle id in garage data before loading another scene, and the
 * two money notifications either set the label at once or let Update count it up.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Config;

public class GarageController : MonoBehaviour {

	/// <summary>
	/// The five star images, the rank text and the rank and sign buttons come from the Inspector;
	/// every other UI reference is looked up by path in Awake or Start.
	/// </summary>
	[SerializeField]
	private Image m_Star1;
	[SerializeField] 
	private Image m_Star2;
	[SerializeField] 
	private Image m_Star3;
	[SerializeField] 
	private Image m_Star4;
	[SerializeField] 
	private Image m_Star5;
	[SerializeField]
	private Text m_rankText;
	[SerializeField]
	private Transform  m_rankButton;
	[SerializeField]
	private Transform m_signButton;
	//UI
	private Transform m_canvas;
	private Transform m_leftButton;
	private Transform m_rightButton;
	private Transform m_board;
	private Transform m_go;
	/// <summary>
	/// Copy of user.pattern taken in Awake; OnGoButtonClicked treats 1 as the common route and any
	/// other value as the infinite route.
	/// </summary>
	private int m_pattern;
	

	/// <summary>
	/// Copy of user.times taken in Awake; Start compares it to 6 and 7 to add the guide mark, and
	/// OnGoButtonClicked raises the stored value to 8 without changing this copy.
	/// </summary>
	private int m_times;

	private Text m_goldText;
	private Text m_performanceText;
	private Text m_strongText;
	private GameObject m_guide;
	private GameObject m_mark;
	
	//money
	private Text m_moneyText;

	//interface
	private GarageBottomController m_bottomController;
	private VehiclesShowCnotroller m_vehicleShowController;

	//vehicle
	private int[] m_vehicles;
	/// <summary>
	/// Position in m_vehicles of the vehicle on show; it starts at 0 and is moved only by Awake's
	/// lookup, the arrow handlers and OnBuyVehicleClick.
	/// </summary>
	private int m_vehicleIndex;
	/// <summary>
	/// Click counter for the rank button; its parity decides whether the board is shown.
	/// </summary>
	private int ranktimes;

	/// <summary>
	/// Set by OnPayUpdateMoney and cleared by Update once the label has caught up with user.money.
	/// </summary>
	private bool m_moneyRotate;

	private void Awake()
	{
		// Dividing the copy id by 10000 keeps its upper digits. When that value is 10 or more
		// while hardLv is 1, the copy is reset to 10001, hardLv becomes 2, and the change is saved
		// before anything else below reads the copy id.
		int cityId = DataManager.GetInstance().copy.copyId / 10000;

		if(cityId >= 10 && DataManager.GetInstance().user.hardLv == 1)
		{
			DataManager.GetInstance().copy.copyId = 10001;	

			DataManager.GetInstance().user.hardLv = 2;

			DataManager.GetInstance().Save();

		}

		m_times = DataManager.GetInstance().user.times;

		m_pattern = DataManager.GetInstance().user.pattern;

		// All later Find paths are relative to this one Canvas, so the scene hierarchy must match
		// these path strings.
		m_canvas = FindObjectOfType<Canvas>().transform;

		m_leftButton = m_canvas.Find("LeftButton");

		m_rightButton = m_canvas.Find("RightButton");

		m_go = m_canvas.Find ("NavigatorPanel/Go");

		m_board = m_canvas.Find ("Board");

		m_goldText = m_board.FindChild("Gold").GetComponent<Text>();

		m_performanceText = m_board.FindChild("Performance").GetComponent<Text>();

		m_strongText = m_board.FindChild("Strong").GetComponent<Text>();

		m_moneyText = m_canvas.Find("NavigatorPanel/Panel/Money/Text").GetComponent<Text>();

		m_bottomController = m_canvas.Find("BottomPanel").GetComponent<GarageBottomController>();

		// The show controller is found under the main camera, not under the canvas.
		m_vehicleShowController = Camera.main.transform.Find("VehiclesShow").GetComponent<VehiclesShowCnotroller>();

		//vehicles
		m_vehicles = DataManager.GetInstance().garage.GetVehicleIds();

		// A zero id means nothing was stored. Otherwise the first matching entry sets the index,
		// and an id not in the list leaves it at 0; for example, ids {1,3,4} with stored id 4 give
		// index 2.
		int vehicleId = DataManager.GetInstance().garage.selectedVehicleId;

		if(vehicleId != 0)
		{
			for(int i=0;i<m_vehicles.Length;i++)
			{
				if(m_vehicles[i] == vehicleId)
				{
					m_vehicleIndex = i;

					break;
				}
			}

		}

		// The strings name the OnUpdateMoney and OnPayUpdateMoney methods below and must stay in
		// step with those method names.
		NotificationCenter.GetNotifictionCenter().AddObserver("UPDATE_MONEY",this,"OnUpdateMoney");

		NotificationCenter.GetNotifictionCenter().AddObserver("PAY_UPDATE_MONEY",this,"OnPayUpdateMoney");
		
	}

	// Use this for initialization
	void Start () {

		// Builds a GET query reporting the record name, times, money, day, copy and city ids and
		// the device identifier; constructing the WWW starts the request.
		string url = AppConfig.serverUrl + "/android/record?user_id="+AppConfig.recordFileName+"&guide="+m_times
			+"&money="+ DataManager.GetInstance().user.money
			+"&day="+DataManager.GetInstance().user.day
			+"&copy_id="+DataManager.GetInstance().copy.copyId
			+"&city_id="+DataManager.GetInstance().copy.cityId
			+"&iphone_id="+SystemInfo.deviceUniqueIdentifier;

		WWW www = new WWW(url);

		m_leftButton.GetComponent<Button>().onClick.AddListener(OnLeftArrowButtonClicked);

		m_rightButton.GetComponent<Button>().onClick.AddListener(OnRightArrowButtonClicked);

		m_bottomController.onAccessoriesClick.AddListener(OnAccessoriesClicked);

		m_bottomController.onBuyVehicleClickEvent.AddListener(OnBuyVehicleClick);

		m_bottomController.onDemoClickEvent.AddListener(OnDemoClick);

		m_rankButton.GetComponent<Button>().onClick.AddListener(OnRankButton);

		m_signButton.GetComponent<Button>().onClick.AddListener(OnSignButton);



		//go panel
		Transform goPanel = m_canvas.Find("NavigatorPanel");

		goPanel.Find("Map").GetComponent<Button>().onClick.AddListener(OnMapButtonClicked);

		goPanel.Find("Go").GetComponent<Button>().onClick.AddListener(OnGoButtonClicked);
		
		goPanel.Find("Panel/Shop").GetComponent<Button>().onClick.AddListener(OnOpenShopButtonClicked);

		m_moneyText.text = DataManager.GetInstance().user.money.ToString();

		SoundManager.GetInstance().PlayBackgroundMusic("MudFace");

		// Both controllers are initialised only when at least one vehicle exists.
		if(m_vehicles.Length > 0)
		{
			m_bottomController.Initialize(m_vehicles[m_vehicleIndex]);
			
			m_vehicleShowController.Initialize(m_vehicles[m_vehicleIndex]);
		}

		// Arrows are hidden at the ends of the list, which keeps the arrow handlers' index steps
		// in range; with a single vehicle both are hidden.
		m_leftButton.gameObject.SetActive(m_vehicleIndex != 0);
		
		m_rightButton.gameObject.SetActive(m_vehicleIndex != m_vehicles.Length - 1);

		Transform  barrier = m_canvas.Find("Barrier");
		
		// Barrier is switched on only when times is 6; otherwise it keeps its state from the
		// scene.
		if(m_times == 6)
		{
			barrier.gameObject.SetActive(true);
		}

		//guide
		if( m_times == 6)
		{
			TencentAdForAndroid.GetInstance().showFloatingAdView();
			float X =  m_go.transform.position.x;
			float Y = m_go.transform.position.y;

			//mark
			
			m_mark = AssetLoader.LoadGameObject(AssetFamily.PrefabUI,"Mark");
			// The world position is assigned after parenting, so it is given in world units rather
			// than relative to the canvas.
			m_mark.transform.parent = m_canvas.transform;
			m_mark.transform.position = new Vector3(X +0.3f,Y-6.3f,0f);
			m_mark.transform.rotation = Quaternion.Euler(0,0,180);
			m_mark.transform.localScale = new Vector3(1f,1f,1f);
			
			barrier.gameObject.SetActive(true);
			//guide

			m_guide = AssetLoader.LoadGameObject(AssetFamily.PrefabUI,"Guide");
			m_guide.transform.parent = m_canvas.transform;
			m_guide.transform.rotation = m_canvas.transform.rotation;
			m_guide.transform.position = new Vector2(0f,0f);
			m_guide.transform.localScale = new Vector3(1f,1f,1f);
			
			GuideController guideController = m_guide.GetComponent<GuideController>();
			guideController.promptext = Localization.GetInstance().GetText(67);
			guideController.starttext = Localization.GetInstance().GetText(69);

		}
		// For times 7, only a Mark is added, one unit below the Go button and aligned with the
		// canvas rotation.
		if (m_times == 7) {
			float X =  m_go.transform.position.x;
			float Y = m_go.transform.position.y;

			m_mark = AssetLoader.LoadGameObject(AssetFamily.PrefabUI,"Mark");
			m_mark.transform.parent = m_canvas.transform;
			m_mark.transform.position = new Vector3(X,Y-1,0f);
			m_mark.transform.rotation = m_canvas.transform.rotation;
			m_mark.transform.localScale = new Vector3(1,1,1);

		}

		// Board reads m_vehicles[m_vehicleIndex], so it relies on the list being non-empty.
		Board ();

		
	}
	
	// Update is called once per frame
	void Update () {
	
		// Counts the label up toward user.money. While the gap is 300 or more, each frame adds a
		// tenth of the gap; then the label snaps to the exact value and the Gold sound stops. For
		// example, going from 0 to 1000 shows 100, 190, 271 and so on until the gap drops below
		// 300. A gap below 300, including a negative one, snaps at once.
		if(m_moneyRotate)
		{
			long price = DataManager.GetInstance().user.money - int.Parse(m_moneyText.text);

			if(price >= 300)
			{
				m_moneyText.text = (int.Parse(m_moneyText.text) + price / 10).ToString();
			}
			else
			{
				SoundManager.GetInstance().StopSoundEffect("Gold");

				m_moneyText.text = DataManager.GetInstance().user.money.ToString();

				m_moneyRotate = false;
			}
		}

	
	}

	void Board()

	{
	   
		// Fills the info board from VehicleData for the current id.
		VehicleData  data = new VehicleData(m_vehicles[m_vehicleIndex]);
		m_goldText.text = data.Desc1;
		m_performanceText.text = data.Desc2;
		m_strongText.text = data.Desc3;
		m_rankText.text = data.VehicleName;

		
		  
		 // Odd ids use the star2 sprite on the fifth star and even ids use the star sprite.
		 if(m_vehicles[m_vehicleIndex] %2 == 1)
		{
			m_Star5.sprite = AssetLoader.LoadSprite(AssetFamily.ImageUI,"star2"); 

		}
		
		 else
		{
			m_Star5.sprite = AssetLoader.LoadSprite(AssetFamily.ImageUI,"star"); 


		}

		 // (id+1)/2 pairs the ids: ids 1 and 2 give rank 1, ids 3 and 4 give rank 2, and so on.
		 // Rank n turns on n stars from Star5 down toward Star1. For example, id 3 gives rank 2,
		 // so Star5 and Star4 show, with Star5 using star2 because 3 is odd. Ranks outside 1 to 5
		 // leave the stars as they were.
		 int  rank = (m_vehicles[m_vehicleIndex]+1)/2;
		switch(rank)
		{
		case 1:
			m_Star1.gameObject.SetActive(false);
			m_Star4.gameObject.SetActive(false);
			m_Star3.gameObject.SetActive(false);
			m_Star2.gameObject.SetActive(false);
			m_Star5.gameObject.SetActive(true);
			break;
		case 2:
			m_Star5.gameObject.SetActive(true);
			m_Star4.gameObject.SetActive(true);
			m_Star3.gameObject.SetActive(false);
			m_Star2.gameObject.SetActive(false);
			m_Star1.gameObject.SetActive(false);
			break;
		case 3:
			m_Star5.gameObject.SetActive(true);
			m_Star4.gameObject.SetActive(true);
			m_Star3.gameObject.SetActive(true);
			m_Star2.gameObject.SetActive(false);
			m_Star1.gameObject.SetActive(false);
			break;
		case 4:
			m_Star5.gameObject.SetActive(true);
			m_Star4.gameObject.SetActive(true);
			m_Star3.gameObject.SetActive(true);	
			m_Star2.gameObject.SetActive(true);
			m_Star1.gameObject.SetActive(false);
			break;
		case 5:
			m_Star5.gameObject.SetActive(true);
			m_Star4.gameObject.SetActive(true);
			m_Star3.gameObject.SetActive(true);	
			m_Star2.gameObject.SetActive(true);
			m_Star1.gameObject.SetActive(true);
			break;


		}

	}

	private void OnRankButton()
	{

		ranktimes++;


		// Odd click counts show the board with sprite 22 and even counts hide it with sprite 11,
		// so the first click shows it.
		if(ranktimes%2 == 0)
		{
			m_board.gameObject.SetActive(false);
			
			m_rankButton.GetComponent<Image>().sprite = AssetLoader.LoadSprite(AssetFamily.ImageUI,"11");  
		}
		
		else
		{
			m_board.gameObject.SetActive(true);
			
			m_rankButton.GetComponent<Image>().sprite = AssetLoader.LoadSprite(AssetFamily.ImageUI,"22"); 
		}

	}

	private void OnOpenShopButtonClicked()
	{
		GameObject shopDialog = AssetLoader.LoadGameObject(AssetFamily.PrefabUI,"ShopDialog");
		
		// The dialog placement used throughout is: parent to the canvas, reset scale and anchored
		// position, and zero both offsets so the rect matches its anchors. This fills the canvas
		// when the prefab's anchors stretch.
		RectTransform trans = shopDialog.GetComponent<RectTransform>();
		
		trans.SetParent(m_canvas.transform);
		
		trans.localScale  = Vector3.one;

		trans.anchoredPosition3D = Vector3.zero;
		
		trans.offsetMax = Vector2.zero;

		trans.offsetMin = Vector2.zero;

	}

	private void OnSignButton()
	{

		GameObject signDialog = AssetLoader.LoadGameObject(AssetFamily.PrefabUI,"SignDialog");
		
		RectTransform trans = signDialog.GetComponent<RectTransform>();
		
		trans.SetParent(m_canvas.transform);
		
		trans.localScale  = Vector3.one;
		
		trans.anchoredPosition3D = Vector3.zero;
		
		trans.offsetMax = Vector2.zero;
		
		trans.offsetMin = Vector2.zero;

	}

	private void OnLeftArrowButtonClicked()
	{
		// The click is ignored while either controller reports enableMove, so a second switch
		// cannot start mid-move. The index has no lower bound check; hiding the left arrow at
		// index 0 is what keeps it from going negative.
		if(m_vehicleShowController.enableMove == false 
		   && m_bottomController.enableMove == false)
		{
			m_vehicleIndex--;
			
			if(m_vehicleIndex == 0)
			{
				m_leftButton.gameObject.SetActive(false);
			}
			
			m_rightButton.gameObject.SetActive(true);
			
			// The show controller, the bottom panel and Board all get the new id, so the three
			// views stay on the same vehicle.
			m_vehicleShowController.ToggleTo(GameDefine.Direction.Left,m_vehicles[m_vehicleIndex]);
			
			m_bottomController.ToggleTo(m_vehicles[m_vehicleIndex]);

			Board ();
		}
	}
	
	private void OnRightArrowButtonClicked()
	{
		if(m_vehicleShowController.enableMove == false 
		   && m_bottomController.enableMove == false)
		{
			m_vehicleIndex++;
			
			// The right arrow hides itself on reaching the last index; the left arrow reappears
			// after any step right.
			if(m_vehicleIndex == m_vehicles.Length - 1)
			{
				m_rightButton.gameObject.SetActive(false);
			}

			m_leftButton.gameObject.SetActive(true);
			
			m_vehicleShowController.ToggleTo(GameDefine.Direction.Right,m_vehicles[m_vehicleIndex]);
			
			m_bottomController.ToggleTo(m_vehicles[m_vehicleIndex]);

			Board ();
		}
	}

	
	private void OnMapButtonClicked()
	{
		// Storing the id lets Awake reselect this vehicle when the garage loads again.
		DataManager.GetInstance().garage.selectedVehicleId = m_vehicles[m_vehicleIndex];

		AssetLoader.LoadScene(AssetFamily.Scenes,"Map");
	   
	}
	
	private void OnGoButtonClicked()
	{

		// Pattern 1 is the value stored by LoadingController's common button; the other branch
		// covers the 0 stored by the infinite button.
		if(m_pattern==1)
		{
			//common
			int vehicleId =  m_vehicles[m_vehicleIndex];
			
			// Loads the road scene named by the copy id only for an unlocked vehicle whose copy id
			// divided by 10000 is below 10. A locked vehicle shows text 58, and an unlocked one
			// with a higher copy value shows text 93.
			if(DataManager.GetInstance().garage.IsLockVehicle(vehicleId) == false && DataManager.GetInstance().copy.copyId/10000 < 10)
			{
				// The vehicle id is saved to user data before the scene loads.
				DataManager.GetInstance().user.vehicleId = m_vehicles[m_vehicleIndex];
				
				DataManager.GetInstance().Save();
				
				DataManager.GetInstance().garage.selectedVehicleId = m_vehicles[m_vehicleIndex];
				
				AssetLoader.LoadScene(AssetFamily.SceneRoads,DataManager.GetInstance().copy.copyId.ToString());
			}
			else if(DataManager.GetInstance().garage.IsLockVehicle(vehicleId) == true)
			{
				GameObject messageBoxDialog = AssetLoader.LoadGameObject(AssetFamily.PrefabUI,"MessageBox");
				
				RectTransform trans = messageBoxDialog.GetComponent<RectTransform>();
				
				trans.SetParent(m_canvas.transform);
				
				trans.localScale = Vector3.one;
				
				trans.anchoredPosition3D = Vector3.zero;
				
				trans.offsetMax = Vector2.zero;
				
				trans.offsetMin = Vector2.zero;
				
				MessageBoxController controller = messageBoxDialog.GetComponent<MessageBoxController>();
				
				controller.content = Localization.GetInstance().GetText(58);
				
				controller.messageBoxType = MessageBoxController.Type.Ok;



			}
			else
			{

				GameObject messageBoxDialog = AssetLoader.LoadGameObject(AssetFamily.PrefabUI,"MessageBox");
				
				RectTransform trans = messageBoxDialog.GetComponent<RectTransform>();
				
				trans.SetParent(m_canvas.transform);
				
				trans.localScale = Vector3.one;
				
				trans.anchoredPosition3D = Vector3.zero;
				
				trans.offsetMax = Vector2.zero;
				
				trans.offsetMin = Vector2.zero;
				
				MessageBoxController controller = messageBoxDialog.GetComponent<MessageBoxController>();
				
				controller.content = Localization.GetInstance().GetText(93);
				
				controller.messageBoxType = MessageBoxController.Type.Ok;	


			}
			// This runs whichever branch was taken and raises the stored times to 8, so later
			// garage visits no longer match the 6 or 7 checks in Start.
			if(m_times < 8)
			{
				DataManager.GetInstance().user.times = 8;

				DataManager.GetInstance().Save();
			}
		}
		else {
			//infinite
			int vehicleId =  m_vehicles[m_vehicleIndex];
			
			// The infinite route ignores the copy id and loads road scene 1000002 for an unlocked
			// vehicle; a locked vehicle gets text 58.
			if(DataManager.GetInstance().garage.IsLockVehicle(vehicleId) == false)
			{
				DataManager.GetInstance().user.vehicleId = m_vehicles[m_vehicleIndex];
				
				DataManager.GetInstance().Save();
				
				DataManager.GetInstance().garage.selectedVehicleId = m_vehicles[m_vehicleIndex];
				
				AssetLoader.LoadScene(AssetFamily.SceneRoads,"1000002");
			}
			else
			{
				GameObject messageBoxDialog = AssetLoader.LoadGameObject(AssetFamily.PrefabUI,"MessageBox");
				
				RectTransform trans = messageBoxDialog.GetComponent<RectTransform>();
				
				trans.SetParent(m_canvas.transform);
				
				trans.localScale = Vector3.one;
				
				trans.anchoredPosition3D = Vector3.zero;
				
				trans.offsetMax = Vector2.zero;
				
				trans.offsetMin = Vector2.zero;
				
				MessageBoxController controller = messageBoxDialog.GetComponent<MessageBoxController>();
				
				controller.content = Localization.GetInstance().GetText(58);
				
				controller.messageBoxType = MessageBoxController.Type.Ok;
				
			}
		}
	}
	
	/// <summary>
	/// Opens the accessories dialog for the current vehicle and type. A purchase refreshes both
	/// vehicle views through OnBuyAccessories, and money changes set the label directly.
	/// </summary>
	private void OnAccessoriesClicked(GameDefine.AccesoriesType accesoriesType)
	{

		GameObject buyAccessoriesDialog = AssetLoader.LoadGameObject(AssetFamily.PrefabUI,"BuyAccessoriesDialog");
		
		RectTransform trans = buyAccessoriesDialog.GetComponent<RectTransform>();
		
		trans.SetParent(m_canvas);
		
		trans.localScale = Vector3.one;
		
		trans.anchoredPosition3D = Vector3.zero;
		
		trans.offsetMax = Vector2.zero;
		
		trans.offsetMin = Vector2.zero;
		
		BuyAccessoriesDialogController controller = buyAccessoriesDialog.GetComponent<BuyAccessoriesDialogController>();
		
		controller.onBuyAccessories.AddListener(OnBuyAccessories);
		
		controller.onUpdateMoney.AddListener(OnUpdateMoney);
		
		controller.Show(m_vehicles[m_vehicleIndex],accesoriesType);

	}

	private void OnBuyAccessories(GameDefine.AccesoriesType type)
	{
		m_bottomController.UpdateAccessories(type);
		
		m_vehicleShowController.UpdateVehicle(type);
	}

	private void OnBuyVehicleClick(int vehicleId)
	{
		m_vehicleShowController.BuyVehicle(vehicleId);

		// Re-reads the id list so the index is found in the current list; with no break, the last
		// matching entry wins.
		m_vehicles = DataManager.GetInstance().garage.GetVehicleIds();

		for(int i=0;i<m_vehicles.Length;i++)
		{
			if(m_vehicles[i] == vehicleId)
			{
				m_vehicleIndex = i;
			}
		}
		
		// Shows both arrows, then hides the one at an end: index 0 hides left, otherwise the last
		// index hides right.
		m_leftButton.gameObject.SetActive(true);
		
		m_rightButton.gameObject.SetActive(true);
		
		if(m_vehicleIndex == 0)
    	{
			m_leftButton.gameObject.SetActive(false);
	    }
		else if(m_vehicleIndex == m_vehicles.Length - 1)
		{
			m_rightButton.gameObject.SetActive(false);
		}

	}

	private void OnUpdateMoney()
	{

		// Sets the label immediately with no count-up; it is reached both through the notification
		// and from the accessories dialog.
		m_moneyText.text = DataManager.GetInstance().user.money.ToString();

	}

	private void OnPayUpdateMoney()
	{
	
		// Starts the Gold sound and the Update count-up, which stops the sound when the label
		// reaches user.money.
		SoundManager.GetInstance().PlaySoundEffect(transform,"Gold",SoundManager.AudioOutputGroup.SoundEffect);

		m_moneyRotate = true;



	}

	private void OnDemoClick()
	{
		// Stores the vehicle and loads the copy's road scene with no lock or pattern check.
		DataManager.GetInstance().garage.selectedVehicleId = m_vehicles[m_vehicleIndex];

		AssetLoader.LoadScene(AssetFamily.SceneRoads,DataManager.GetInstance().copy.copyId.ToString());
	}
}
