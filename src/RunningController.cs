/*
 * Runs one driving level. Start builds the road, spawns the garage's selected vehicle with a
 * DriveController, and sets up the HUD and on-screen controls; when the saved times value is under
 * 6 it also loads a step-by-step guide. Each frame, Update moves this object after the vehicle,
 * advances the guide stages kept in m_times, and ends the run either when the vehicle stops at the
 * road end or after a too-slow countdown. Three repeating polls check speed, turn crash-box counts
 * into praise and sounds, and auto-fire at nearby zombies. NotificationCenter messages and
 * DriveController events feed counters and m_state, and GameOver stops the polls and the camera.
 */
using UnityEngine;
using System;
using CrossPlatformInput = UnityStandardAssets.CrossPlatformInput;

public class RunningController : MonoBehaviour, IPayController
{
	// Game define enum
	private enum GameState
	{
		/// <summary>
		/// Boosting lets an empty fuel tank still count as moving in ListenVehicleVelocity. Update
		/// runs its ending countdown only while the state is TooSlow. GameOver makes the polls
		/// cancel themselves and Update return early.
		/// </summary>
		EveryThingOK = 0,
		Accelerating,
		Boosting,
		OutOfFuel,
		OutOfBoost,
		TooSlow,
		GameOver,
		Pause
	};

	/// <summary>
	/// Polling interval in seconds for ListenVehicleVelocity and ShootZombies.
	/// ListenVehicleVelocity also adds this fixed amount, not measured time, to the too-slow timer.
	/// </summary>
	private const float kListenVehicleDeltaTime = 0.1f;
	/// <summary>
	/// Window for counting crash-box notifications: ShowAdmireWord runs at this interval and clears
	/// the count each time.
	/// </summary>
	private const float kListenCrashBoxDeltaTime = 0.5f;
	private const float kVelocityTime = 1.0f;
	/// <summary>
	/// Applied to the absolute x and y velocity separately; both must be below it for a tick to
	/// count as slow.
	/// </summary>
	private const float kTooSlowVelocity = 1.0f;
	/// <summary>
	/// Too-slow time that must be exceeded before the TooSlow state and tip; with 0.1 s ticks that
	/// takes about fifteen slow ticks without a reset.
	/// </summary>
	private const float kTooSlowMaxElapsedTime = 1.5f;
	/// <summary>
	/// Seconds of frame time spent in TooSlow before Update ends the run.
	/// </summary>
	private const float kEndingMaxElapsedTime = 1.5f;
	/// <summary>
	/// Crash boxes needed within one 0.5 s window for each praise prefab; ShowAdmireWord tests them
	/// from highest to lowest.
	/// </summary>
	private const int kAwesomeCrashNum = 12;
	private const int kAmazingCrashNum = 15;
	private const int kExcellentCrashNum = 20;
	
	private DriveController m_driveController;
	private TopController m_topController;
	private DialController m_dialController;
	private RecordController m_recordController;
	private RoadsController m_roadsController;
	private TipController m_tipController;
	private Transform m_panel;

	/// <summary>
	/// Vehicle position at the last camera update; Update moves this object by the difference to
	/// the current position.
	/// </summary>
	private Vector3 m_lastVehiclePosition;
	private Vector2 m_vehicleStartPosition;
	private GameObject m_admire;
	private GameObject m_canvas;
	private GameObject m_guide;
	private GameObject m_mobile;
	/// <summary>
	/// Crash-box notifications received since the last ShowAdmireWord tick.
	/// </summary>
	private int m_crashBox;
	/// <summary>
	/// Guide stage: 3 runs the boost lesson, 4 the free-driving lesson, and 5 waits for the road
	/// end. Values above 5 mean no guide and enable the too-slow ending.
	/// </summary>
	private int m_times;
	/// <summary>
	/// m_onclick counts overlay clicks and GUIDE_BUTTON posts, m_onUpclick counts GUIDE_UP posts;
	/// the guide steps are chosen by these values.
	/// </summary>
	private int m_onclick;
	private int m_onUpclick;
    /// <summary>
    /// Count boost presses and end-overlay clicks so that each handler body runs only on the first
    /// one.
    /// </summary>
    private int buttonTimes;
	private int onEndtimes;
	private float m_tooslowElapsedTime;
	private float m_endingElapsedTime;
	/// <summary>
	/// Starts as EveryThingOK (0) until a vehicle event or poll sets it.
	/// </summary>
	private GameState m_state;
	/// <summary>
	/// Set only when the vehicle stops at the road end, so Update keeps it held still; a too-slow
	/// ending leaves it false.
	/// </summary>
	private bool m_completeCopy;
	private int m_hitZombies;
	/// <summary>
	/// Run time summed from fixed steps, used as the divisor for average speed.
	/// </summary>
	private float m_time;

	/// <summary>
	/// Furthest x the camera has followed the vehicle to; falling back more than
	/// m_enableMoveBackLength behind it freezes horizontal follow.
	/// </summary>
	private float m_vehicleMaxPositionX;
	private float m_enableMoveBackLength;

	/// <summary>
	/// Unity awake
	/// </summary>
	void Awake()
	{
		// Orthographic size is half the view height in world units, so the view is 6.4 units tall.
		Camera.main.orthographicSize = 3.2f;

		// A quarter of the screen width, for example 4 units for a 16-unit screen, is how far the
		// vehicle may fall back behind its best x before the camera stops following in x.
		m_enableMoveBackLength = AppConfig.screenWidth / 4;
		// Assumes a single Canvas in the scene; every UI lookup and dialog parent below goes
		// through it.
		m_canvas = FindObjectOfType<Canvas>().gameObject;
		m_topController = m_canvas.GetComponentInChildren<TopController>();
		m_dialController = m_canvas.GetComponentInChildren<DialController>();
		m_recordController = m_canvas.GetComponentInChildren<RecordController>();

		// Listen notification
		NotificationCenter.GetNotifictionCenter().AddObserver("GUIDE_BUTTON", this, "OnButtonClicked");
        NotificationCenter.GetNotifictionCenter().AddObserver("GUIDE_UP", this, "OnUpClicked");
        NotificationCenter.GetNotifictionCenter().AddObserver("GUIDE_BOOST", this, "OnBoostButton");
		NotificationCenter.GetNotifictionCenter().AddObserver("CRASH_BOX", this, "AddCrashBox");
		NotificationCenter.GetNotifictionCenter().AddObserver("HIT_ZOMBIES", this, "AddHitZombiesCount");
		NotificationCenter.GetNotifictionCenter().AddObserver("SUPPLY_BOOST", this, "ResetBoostData");
		NotificationCenter.GetNotifictionCenter().AddObserver("HIT_ACCESSORIES",this,"accessoriesBreak");
	}

	

	/// <summary>
	/// Unity Start 
	/// </summary>
	void Start()
	{
		AssetLoader.LoadGameObject(AssetFamily.PrefabCopy, "Background00");

		GameObject roads = GameObject.Find("Roads");
		// The roads must be initialized before vehiclePosition, totalLength and the other road
		// marks are read below.
		m_roadsController = roads.AddComponent<RoadsController>();
		m_roadsController.Initialize();
		m_vehicleStartPosition = m_roadsController.vehiclePosition;

		// Load vehicle from data manager
		int vehicleId = DataManager.GetInstance().garage.selectedVehicleId;
		// The prefab name is built from the selected vehicle id; for example, id 2 loads Vehicle2.
		GameObject vehicleObject = AssetLoader.LoadGameObject(AssetFamily.PrefabVehicle, 
		                                                      string.Format("Vehicle{0}", vehicleId));
		vehicleObject.transform.localScale = new Vector3(0.4f, 0.4f, 1.0f);
		vehicleObject.transform.position = new Vector3(m_vehicleStartPosition.x, m_vehicleStartPosition.y, -1);
		// Camera tracking starts from the spawn point, so the first Update delta is only the
		// vehicle's own movement.
		m_lastVehiclePosition = vehicleObject.transform.position;
		m_vehicleMaxPositionX = vehicleObject.transform.position.x;

		// DriveController events route bullet and gauge changes back to OnShootZombie and
		// OnVehicleInfo.
		m_driveController = vehicleObject.AddComponent<DriveController>();
		m_driveController.onShootZombie.AddListener(OnShootZombie);
		m_driveController.onVehicleInfo.AddListener(OnVehicleInfo);
		m_topController.SetBulletCount(m_driveController.bulletCount);

		// Camera
		transform.position = m_roadsController.cameraOriginPosition;
		// This object sits at the road's camera origin. A thin collider, the full screen height,
		// is placed half a screen width to its left, forming a wall along the left edge of the
		// view that moves with it.
		BoxCollider2D boxCollider = gameObject.AddComponent<BoxCollider2D>();
		boxCollider.offset = new Vector2(-AppConfig.screenWidth / 2, 0);
		boxCollider.size = new Vector2(0.1f, AppConfig.screenHeight);

		// Tip
		SoundManager.GetInstance().PlayBackgroundMusic("LetsGetReady");
		// Demo runs skip the opening tip; otherwise localized text 18 is formatted with the user's
		// day.
		if (m_driveController.Demo() == false)
		{
			string format = Localization.GetInstance().GetText(18);
			string text = string.Format(format, DataManager.GetInstance().user.day);
			GetTipText().SetText(text);
		}

		// Best distance as a fraction of the drivable length measured from the spawn x: with start
		// 2, total 102 and history 52 this gives 0.5. A history behind the start clamps to 0.
		m_recordController.SetRecord(Mathf.Max(DataManager.GetInstance().copy.historyDistance - m_vehicleStartPosition.x, 0) / 
		                             ( m_roadsController.totalLength - m_vehicleStartPosition.x ) );
		// Polls are started by method name and cancel themselves after GameOver; BuySecces
		// restarts these first two.
		InvokeRepeating("ShowAdmireWord", 0.2f, kListenCrashBoxDeltaTime);
		InvokeRepeating("ListenVehicleVelocity", 0.2f, kListenVehicleDeltaTime);
		// Auto-fire is only scheduled for vehicles that allow shooting, and it cancels itself once
		// bullets run out.
		if (DriveController.vehicle.enableShoot) 
		{
			InvokeRepeating("ShootZombies", 0.5f, kListenVehicleDeltaTime);
		}

		//Mobile Dialog
		GameObject mobileDialog = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "MobileDialog");
		RectTransform dialogRectTransform = mobileDialog.GetComponent<RectTransform>();
		dialogRectTransform.SetParent(m_canvas.transform);
		dialogRectTransform.localScale = Vector3.one;
		dialogRectTransform.anchoredPosition3D = Vector3.zero;
		dialogRectTransform.offsetMax = Vector2.zero;
		dialogRectTransform.offsetMin = Vector2.zero;

		// Guide
		m_times = DataManager.GetInstance().user.times;
		// A saved value below 6 restarts the guide at stage 3; saved values of 6 or more keep
		// their value and skip the guide.
		if (m_times < 6)
		{
			m_times = 3;
		}

		// Guide setup: all four controls start disabled, both the input handler and the Button,
		// and OnButtonClicked unlocks them one at a time.
		if (m_times == 3)
        {
			m_tooslowElapsedTime = 0;
			m_endingElapsedTime = 0;
			m_guide = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "Guide");
			m_guide.transform.parent = m_canvas.transform;
			m_guide.transform.position = new Vector2(0, 0.5f);
			m_guide.transform.localScale = new Vector3(1,1,1);
			mobileDialog.transform.FindChild("Backward").GetComponent<CrossPlatformInput.ButtonHandler>().enabled = false;
			mobileDialog.transform.FindChild("Forward").GetComponent<CrossPlatformInput.ButtonHandler>().enabled = false;
			mobileDialog.transform.FindChild("Accelerate").GetComponent<CrossPlatformInput.ButtonHandler>().enabled = false;
			mobileDialog.transform.FindChild("Boost").GetComponent<CrossPlatformInput.ButtonHandler>().enabled = false;
			mobileDialog.transform.FindChild("Backward").GetComponent<UnityEngine.UI.Button>().enabled = false;
			mobileDialog.transform.FindChild("Forward").GetComponent<UnityEngine.UI.Button>().enabled = false;
			mobileDialog.transform.FindChild("Accelerate").GetComponent<UnityEngine.UI.Button>().enabled = false;
			mobileDialog.transform.FindChild("Boost").GetComponent<UnityEngine.UI.Button>().enabled = false;

			// A full-canvas overlay button whose first click starts the guide steps.
			m_mobile = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "MobilePanel");
			RectTransform rectmobile = m_mobile.GetComponent<RectTransform>();
			rectmobile.SetParent(m_canvas.transform);
			rectmobile.localScale = Vector3.one;
			rectmobile.anchoredPosition3D = Vector3.zero;
			rectmobile.offsetMax = Vector2.zero;
			rectmobile.offsetMin = Vector2.zero;
			m_mobile.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate() {
                OnButtonClicked();
			});
			GuideController guide = m_guide.GetComponent<GuideController>();
			guide.promptext = Localization.GetInstance().GetText(66);
			guide.starttext = Localization.GetInstance().GetText(71);
			// Inactive children are included, so the Boost button gets listeners before it is
			// shown. Boost posts GUIDE_BOOST, the others post GUIDE_BUTTON, and each release posts
			// GUIDE_UP.
			foreach (ButtonExtension button in mobileDialog.GetComponentsInChildren<ButtonExtension>(true))
			{
				// message is a new local on each iteration, so each lambda keeps its own button's
				// message.
				string message = button.name == "Boost" ? "GUIDE_BOOST" : "GUIDE_BUTTON";
				button.onDown.AddListener(delegate() { NotificationCenter.GetNotifictionCenter().Post(message); });
				button.onUp.AddListener(delegate() { NotificationCenter.GetNotifictionCenter().Post("GUIDE_UP"); });
			}
		}
		//Nitro
		bool enableNitro = false;
		// Demo runs always allow nitro; otherwise it follows the selected vehicle's data, and a
		// null vehicle leaves it off.
		if (m_driveController.Demo())
		{
			enableNitro = true;
		} else
		{
			// data
			VehicleData vehicle = DataManager.GetInstance().garage.selectedVehicle;
			if (vehicle != null && vehicle.enableBoost)
			{
				enableNitro = true;
			}
		}
		
		if (enableNitro)
		{
			// This code only ever activates the Boost button; when nitro is off its active state
			// is left as loaded.
			Transform boostTransform = mobileDialog.transform.FindChild("Boost");
			if (boostTransform != null)
			{
				boostTransform.gameObject.SetActive(true);
			}
		}
        
	}

    /// <summary>
    /// Guide release handler at stage 3: the first GUIDE_UP disables Backward and the second
    /// disables Forward. With the expected order of presses, each lesson button is locked again
    /// after one try; later releases do nothing.
    /// </summary>
    void OnUpClicked()
	{
		if (m_times == 3)
		{
			m_onUpclick++;
			// Found by the clone name Unity gives instantiated objects, so this relies on the
			// dialog loaded in Start.
			GameObject mobileDialog = GameObject.Find("MobileDialog(Clone)");
			if (m_onUpclick == 1)
			{
				mobileDialog.transform.FindChild("Backward").GetComponent<CrossPlatformInput.ButtonHandler>().enabled = false;
				mobileDialog.transform.FindChild("Backward").GetComponent<UnityEngine.UI.Button>().enabled = false;
				return;
			}
			if (m_onUpclick == 2)
			{	
				mobileDialog.transform.FindChild("Forward").GetComponent<CrossPlatformInput.ButtonHandler>().enabled = false;
				mobileDialog.transform.FindChild("Forward").GetComponent<UnityEngine.UI.Button>().enabled = false;
				return;
			}
			if (m_onUpclick >= 3)
			{
				return;
			}
		}
	}
    
	/// <summary>
	/// Advances the control lesson one step per overlay click or non-boost press while at stage 3.
	/// Step 1 unlocks Backward, 2 Forward, 3 Accelerate, and 4 or later unlocks Backward and
	/// Forward again and hides the guide.
	/// </summary>
	void OnButtonClicked()
	{
		if (m_times == 3)
		{
			m_onclick++;
			
			GuideController guide = m_guide.GetComponent<GuideController>();
			guide.promptext = Localization.GetInstance().GetText(66);
			
			GameObject mobileDialog = GameObject.Find("MobileDialog(Clone)");

			Transform ring1 = mobileDialog.transform.FindChild("Backward/ring1");
			Transform ring2 = mobileDialog.transform.FindChild("Forward/ring2");
			Transform ring3 = mobileDialog.transform.FindChild("Accelerate/ring3");
			Transform ring4 = mobileDialog.transform.FindChild("Boost/ring4");
			Transform mark1 = mobileDialog.transform.FindChild("Backward/Mark");
			Transform mark2 = mobileDialog.transform.FindChild("Forward/Mark");
			Transform mark3 = mobileDialog.transform.FindChild("Accelerate/Mark");
			Transform mark4 = mobileDialog.transform.FindChild("Boost/Mark");
			
			// The overlay is hidden on every step so that later presses reach the controls.
			m_mobile.gameObject.SetActive(false);
			
			if (m_onclick == 1)
			{
				ring1.gameObject.SetActive(true);
				mark1.gameObject.SetActive(true);
				mobileDialog.transform.FindChild("Backward").GetComponent<CrossPlatformInput.ButtonHandler>().enabled = true;
				mobileDialog.transform.FindChild("Backward").GetComponent<UnityEngine.UI.Button>().enabled =true;
				
				guide.starttext = Localization.GetInstance().GetText(72);
				m_guide.transform.FindChild("PromptText").gameObject.SetActive(false);
				
				float x = ring1.transform.position.x;
				float y = ring1.transform.position.y;
				// The speech bubble is placed relative to the highlighted ring, for example 1.5
				// units right of and 1.6 units above ring1.
				m_guide.transform.position = new Vector3(x + 1.5f,y + 1.6f, 0);
				m_guide.transform.localScale = new Vector3(1,1,1);
				m_guide.transform.FindChild("Background").GetComponent<UnityEngine.UI.Image>().sprite = AssetLoader.LoadSprite(AssetFamily.ImageUI, "message2");
				return;
			}
			
			if (m_onclick == 2)
			{
				ring2.gameObject.SetActive(true);
				
				ring1.gameObject.SetActive(false);
				mark2.gameObject.SetActive(true);
				mark1.gameObject.SetActive(false);
				mobileDialog.transform.FindChild("Forward").GetComponent<CrossPlatformInput.ButtonHandler>().enabled = true;
				mobileDialog.transform.FindChild("Forward").GetComponent<UnityEngine.UI.Button>().enabled =true;
				
				float x = ring2.transform.position.x;
				float y = ring2.transform.position.y;
				m_guide.transform.position = new Vector3(x + 1.8f,y + 0.9f, 0);
				
				guide.starttext = Localization.GetInstance().GetText(73);
				return;
			}
			
			if (m_onclick == 3)
			{
				ring3.gameObject.SetActive(true);
				
				ring2.gameObject.SetActive(false);
				mark3.gameObject.SetActive(true);
				mark2.gameObject.SetActive(false);
				mobileDialog.transform.FindChild("Accelerate").GetComponent<CrossPlatformInput.ButtonHandler>().enabled = true;
				mobileDialog.transform.FindChild("Accelerate").GetComponent<UnityEngine.UI.Button>().enabled =true;
				
				float x = ring3.transform.position.x;
				float y = ring3.transform.position.y;
				m_guide.transform.position = new Vector3(x - 1.5f,y + 1.3f, 0);
				
				guide.starttext = Localization.GetInstance().GetText(74);
				m_guide.transform.FindChild("Background").GetComponent<UnityEngine.UI.Image>().sprite = AssetLoader.LoadSprite(AssetFamily.ImageUI, "message");
				return;
			}
			
			// Unlike steps 1 to 3, this branch runs again on every later press; Accelerate stays
			// enabled until the first boost press disables it.
			if (m_onclick >= 4)
			{
				ring3.gameObject.SetActive(false);
				mark3.gameObject.SetActive(false);
				mobileDialog.transform.FindChild("Backward").GetComponent<CrossPlatformInput.ButtonHandler>().enabled = true;
				mobileDialog.transform.FindChild("Backward").GetComponent<UnityEngine.UI.Button>().enabled =true;
				mobileDialog.transform.FindChild("Forward").GetComponent<CrossPlatformInput.ButtonHandler>().enabled = true;
				mobileDialog.transform.FindChild("Forward").GetComponent<UnityEngine.UI.Button>().enabled =true;
				
				// The guide is moved beside the boost ring before being hidden, so Update shows it
				// there at the suspend mark.
				float x = ring4.transform.position.x;
				float y = ring4.transform.position.y;
				m_guide.transform.position = new Vector3(x - 1.5f,y + 1.3f, 0);
				m_guide.gameObject.SetActive(false);
				
				guide.starttext = Localization.GetInstance().GetText(75);
			}
		}
	}
	
	/// <summary>
	/// GUIDE_BOOST is only posted by listeners that Start adds in the guide branch. The first press
	/// ends the boost lesson: it clears the ring, clears the brake flag, locks Accelerate, hides
	/// the guide and advances m_times from 3 to 4.
	/// </summary>
	void OnBoostButton()
	{
        buttonTimes++;
		if (buttonTimes == 1)
		{
			GameObject mobileDialog = GameObject.Find("MobileDialog(Clone)");
			
			Transform ring4 = mobileDialog.transform.FindChild("Boost/ring4");
			Transform mark4 = mobileDialog.transform.FindChild("Boost/Mark");
			ring4.gameObject.SetActive(false);
			mark4.gameObject.SetActive(false);
			
			m_driveController.brake = false;

			mobileDialog.transform.FindChild("Accelerate").GetComponent<CrossPlatformInput.ButtonHandler>().enabled = false;
			mobileDialog.transform.FindChild("Accelerate").GetComponent<UnityEngine.UI.Button>().enabled = false;
			
			GuideController guide = m_guide.GetComponent<GuideController>();
			guide.starttext = Localization.GetInstance().GetText(76);

			m_guide.gameObject.SetActive(false);
			m_times++;
		}
		
	}
	
	/// <summary>
	/// Added to the overlay by Update at the freedom mark, and only the first click counts. It
	/// hides the guide and overlay, clears the brake flag and advances m_times from 4 to 5.
	/// </summary>
	void OnEndClick()
	{
		onEndtimes++;
		if (onEndtimes == 1)
		{
			GuideController guide = m_guide.GetComponent<GuideController>();
			guide.starttext = Localization.GetInstance().GetText(65);
			
			m_guide.gameObject.SetActive(false);
			m_mobile.gameObject.SetActive(false);
			
			m_driveController.brake = false;
			
			m_times++;
		}
	}

	/// <summary>
	/// Listener for the overlay after the guided run is completed and rewarded.
	/// </summary>
	void OnGoClick()
	{
        AssetLoader.LoadScene(AssetFamily.Scenes, "Garage");
	}


	/// <summary>
	/// Unity update
	/// </summary>
	void Update()
	{
		// After GameOver nothing else runs, including progress updates; a finished road keeps the
		// vehicle's velocity zeroed every frame.
		if (m_state == GameState.GameOver)
		{
			if( m_completeCopy )
			{
				m_driveController.velocity = Vector2.zero;
			}
			return;
		}
		else 
		{

			// Stage 3: once the view's right edge, less 3 content-scale units, and the vehicle
			// both reach the suspend mark, the boost lesson is shown and Braking is called. This
			// repeats every frame until the boost press moves to stage 4.
			if( m_times == 3)
			{
				if (transform.position.x + AppConfig.screenWidth / 2 - 3 * AppConfig.contentScale >= 
				    m_roadsController.suspend)
				{
					if (DriveController.vehicle.position.x >= m_roadsController.suspend)
					{
						m_guide.gameObject.SetActive(true);
						GameObject mobileDialog = GameObject.Find("MobileDialog(Clone)");
						mobileDialog.transform.FindChild("Boost/ring4").gameObject.SetActive(true);
						mobileDialog.transform.FindChild("Boost/Mark").gameObject.SetActive(true);
						
						mobileDialog.transform.FindChild("Boost").GetComponent<CrossPlatformInput.ButtonHandler>().enabled = true;
						mobileDialog.transform.FindChild("Boost").GetComponent<UnityEngine.UI.Button>().enabled = true;
						m_driveController.Braking();
					}
				}
			}
			// Stage 4: the same check against the freedom mark shows the end overlay and brakes
			// every frame until OnEndClick moves to stage 5. Listeners added on those frames are
			// ignored after the first click through the onEndtimes count.
			if(m_times == 4)
			{
				if (transform.position.x + AppConfig.screenWidth / 2 - 3 * AppConfig.contentScale >= 
				    m_roadsController.freedom)
				{
					if (DriveController.vehicle.position.x >= m_roadsController.freedom)
					{
						m_guide.gameObject.SetActive(true);
						m_guide.transform.position = new Vector2(0, 0.5f);
						m_mobile.gameObject.SetActive(true);
						m_guide.transform.FindChild("PromptText").gameObject.SetActive(true);
						m_driveController.Braking();

						m_mobile.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate() {
							OnEndClick();
						});
						GameObject mobileDialog = GameObject.Find("MobileDialog(Clone)");
						mobileDialog.transform.FindChild("Accelerate").GetComponent<CrossPlatformInput.ButtonHandler>().enabled = true;
						mobileDialog.transform.FindChild("Accelerate").GetComponent<UnityEngine.UI.Button>().enabled = true;
						m_guide.transform.FindChild("Background").GetComponent<UnityEngine.UI.Image>().sprite = null;
					}
				}
			}
			// The ending countdown only advances while m_state is TooSlow. A fuel or boost event
			// that sets another state pauses it without clearing it, and ListenVehicleVelocity
			// clears it when the vehicle moves with fuel or active boost.
			if (m_state == GameState.TooSlow && m_times > 5)
			{
				m_endingElapsedTime += Time.deltaTime;
				if (m_endingElapsedTime > kEndingMaxElapsedTime)
				{
					m_state = GameState.GameOver;

					// Demo runs get a message box whose Yes loads the Garage; other runs get the
					// result dialog immediately.
					if( m_driveController.Demo() )
					{
						GameObject messageBox = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "MessageBox");
						RectTransform messageBoxRectTransform = messageBox.GetComponent<RectTransform>();
						messageBoxRectTransform.SetParent(m_canvas.transform);
						messageBoxRectTransform.localScale = Vector3.one;
						messageBoxRectTransform.anchoredPosition3D = Vector3.zero;
						messageBoxRectTransform.offsetMax = Vector2.zero;
						messageBoxRectTransform.offsetMin = Vector2.zero;
						
						MessageBoxController messageBoxController = messageBox.GetComponent<MessageBoxController>();
						messageBoxController.content = Localization.GetInstance().GetText(80);
						messageBoxController.messageBoxType = MessageBoxController.Type.Ok;
						messageBoxController.onClick.AddListener(DemoCopyEnd);
					} else
					{
						CopyEnd();
					}
					// m_completeCopy stays false on this path, so Update does not zero the
					// velocity afterwards.
					m_driveController.brake = true;
				}
			}

			// Roads over
			if (transform.position.x + AppConfig.screenWidth / 2 - 3 * AppConfig.contentScale >= 
				m_roadsController.totalLength)
			{
				// Road end: once the view edge reaches totalLength, the camera stops following.
				// For example, with a 16-unit screen, contentScale 1 and totalLength 95, this
				// happens at camera x 90. The vehicle itself is only braked after it passes
				// totalLength.
				if (DriveController.vehicle.position.x >= m_roadsController.totalLength)
				{
					m_driveController.Braking();
				}
				
				// The checks are signed, so backward or downward motion also counts as stopped;
				// startEngine keeps a vehicle that has not started from ending the run.
				if (m_driveController.velocity.x <= 0.01f)
				{
					if (m_driveController.velocity.y <= 0.01f && m_driveController.startEngine)
					{
						m_state = GameState.GameOver;
						m_completeCopy = true;
						
						// If is demo, show demo complete dialog
						if (m_driveController.Demo())
						{
							GameObject messageBox = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "MessageBox");
							RectTransform messageBoxRectTransform = messageBox.GetComponent<RectTransform>();
							messageBoxRectTransform.SetParent(m_canvas.transform);
							messageBoxRectTransform.localScale = Vector3.one;
							messageBoxRectTransform.anchoredPosition3D = Vector3.zero;
							messageBoxRectTransform.offsetMax = Vector2.zero;
							messageBoxRectTransform.offsetMin = Vector2.zero;

							MessageBoxController messageBoxController = messageBox.GetComponent<MessageBoxController>();
							messageBoxController.content = Localization.GetInstance().GetText(80);
							messageBoxController.messageBoxType = MessageBoxController.Type.Ok;
							messageBoxController.onClick.AddListener(DemoCopyEnd);
						}
						else if (m_times < 6)
						{
							// Guide completion: shows the guide and overlay with a Garage
							// listener, grants 40 money and saves times as 6 so the next run skips
							// the guide. The earlier overlay listeners stay attached but do
							// nothing at this stage.
							m_guide.gameObject.SetActive(true);
							m_mobile.gameObject.SetActive(true);
							m_mobile.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate() {
								OnGoClick();
							});
							DataManager.GetInstance().user.money += 40;
							DataManager.GetInstance().user.times = 6;
							DataManager.GetInstance().Save();
						}
						else
						{
							// Normal completion dialog showing the full road length, average speed
							// over m_time and a screenshot.
							GameObject completeDialog = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "CompleteDialog");
							RectTransform dialogRectTransform = completeDialog.GetComponent<RectTransform>();
							dialogRectTransform.SetParent(m_canvas.transform);
							dialogRectTransform.localScale = Vector3.one;
							dialogRectTransform.anchoredPosition3D = Vector3.zero;
							dialogRectTransform.offsetMax = Vector2.zero;
							dialogRectTransform.offsetMin = Vector2.zero;

							CompleteDialogController completeController = dialogRectTransform.GetComponent<CompleteDialogController>();
							completeController.SetDistances(m_roadsController.totalLength);
							completeController.SetAverageSpeed(m_roadsController.totalLength / Mathf.Max(m_time, 0));
							completeController.SetZombiesHit(m_hitZombies);
							completeController.SetScreenShot(CaptureScreenShot());
						}
					}
				}
			}
			else // Camera follow vehicle
			{
				// Three camera cases are checked in order: fallen back beyond the allowed length,
				// behind the spawn point, or normal follow. Only the last one moves the camera in
				// x.
				Vector3 deltaPosition = DriveController.vehicle.position - m_lastVehiclePosition;
				if (DriveController.vehicle.position.x < m_vehicleMaxPositionX - m_enableMoveBackLength)
				{
					deltaPosition.x = 0;
					transform.position += deltaPosition;
					m_lastVehiclePosition = DriveController.vehicle.position;
				}
				else  if (DriveController.vehicle.position.x < m_vehicleStartPosition.x)
				{
					deltaPosition.x = 0;
					transform.position += deltaPosition;
					// Pinning the reference x to the start means that, when the vehicle crosses
					// back over the start, only its travel past the start moves the camera.
					m_lastVehiclePosition.x = m_vehicleStartPosition.x;
					m_lastVehiclePosition.y = DriveController.vehicle.position.y;
				}
				else
				{
					transform.position += deltaPosition;
					m_lastVehiclePosition = DriveController.vehicle.position;
					// The best x only grows on frames with forward movement.
					if (deltaPosition.x > 0)
					{
						m_vehicleMaxPositionX = Mathf.Max(m_lastVehiclePosition.x, m_vehicleMaxPositionX);
					}
				}
			}
		}

		// Update stuff
		m_recordController.SetProgress(Mathf.Max(DriveController.vehicle.position.x - m_vehicleStartPosition.x, 0) / 
		                               (m_roadsController.totalLength - m_vehicleStartPosition.x));
		m_dialController.SetVelocityText(m_driveController.velocity.x);
	}

	void FixedUpdate()
	{
		// Counted in fixed steps, so the average-speed divisor includes time spent stopped or
		// braked.
		m_time += Time.fixedDeltaTime;
	}

	/// <summary>
	/// Listens the vehicle velocity.
	/// </summary>
	void ListenVehicleVelocity()
	{
		// Check Tip
		if (m_state != GameState.GameOver)
		{
			// Ticks before the engine starts add nothing to the too-slow timer.
			if (m_driveController.startEngine)
			{
				Vector2 velocity = m_driveController.velocity;
				var absX = Mathf.Abs(velocity.x);
				var absY = Mathf.Abs(velocity.y);
				if (absX < kTooSlowVelocity && absY < kTooSlowVelocity)
				{
					// Each slow tick adds the fixed 0.1 s interval, not measured time.
					m_tooslowElapsedTime += kListenVehicleDeltaTime;
				}
				else 
				{
					// Check fuel & boost
					if (m_driveController.fuelEmpty == false ||
					    (m_driveController.boostEmpty == false && m_state == GameState.Boosting))
					{
						// Moving fast enough only resets the timers when fuel remains or boost is
						// running; moving on an empty tank without boost leaves the too-slow time
						// where it was.
						m_state = GameState.EveryThingOK;
						m_tooslowElapsedTime = 0;
						m_endingElapsedTime = 0;
					}
				}

				// Too slow  (velocity x and y are lower 1.0f in 1.5f seconds) 
				if (m_tooslowElapsedTime > kTooSlowMaxElapsedTime && m_times > 5)
				{
					// Only when there is no guide (m_times above 5): sets TooSlow and repeats the
					// tip on every later slow tick, which drives Update's ending countdown.
					string text = Localization.GetInstance().GetText(29);
					GetTipText().SetText(text);
					m_state = GameState.TooSlow;
				}
			}
		}
		else 
		{
			// Stops this poll once GameOver is seen; BuySecces schedules it again.
			CancelInvoke("ListenVehicleVelocity");
		}
	}

	/// <summary>
	/// Shows the admire word.
	/// </summary>
	void ShowAdmireWord()
	{
		if (m_state != GameState.GameOver)
		{
			// Check crash box
			if (m_admire == null)
			{
				// A praise prefab is only loaded while m_admire is null, and Unity's == also
				// treats a destroyed object as null. For example, 16 boxes in one window loads
				// Amazing and plays FBoxBreakMulti2.
				if (m_crashBox >= kExcellentCrashNum)
				{
					m_admire = AssetLoader.LoadGameObject(AssetFamily.PrefabCopy, "Excellent");
				}
				else if (m_crashBox >= kAmazingCrashNum)
				{
					m_admire = AssetLoader.LoadGameObject(AssetFamily.PrefabCopy, "Amazing");
				}
				else if (m_crashBox >= kAwesomeCrashNum)
				{
					m_admire = AssetLoader.LoadGameObject(AssetFamily.PrefabCopy, "Awesome");
				}
			}
			
			// The sound is chosen separately from the prefab, from 6 boxes upward.
			if (m_crashBox >= 10)
			{
				SoundManager.GetInstance().PlaySoundEffect(transform, "FBoxBreakMulti2", SoundManager.AudioOutputGroup.SoundEffect);
			}
			else if (m_crashBox >= 8)
			{
				SoundManager.GetInstance().PlaySoundEffect(transform, "FBoxBreakMulti1", SoundManager.AudioOutputGroup.SoundEffect);
			}
			else if (m_crashBox >= 6)
			{
				SoundManager.GetInstance().PlaySoundEffect(transform, "FBoxBreakMulti3", SoundManager.AudioOutputGroup.SoundEffect);
			}
			
			// Clearing the count makes each tick judge only the last 0.5 s.
			m_crashBox = 0;
		}
		else
		{
			CancelInvoke ("ShowAdmireWord");
		}
	}

	
	void ShootZombies()
	{
		// Shoots every zombie from 0 to 4 units ahead and within 0.5 units vertically, one bullet
		// each. The count is rechecked per zombie, so one tick never spends more bullets than
		// remain; a tick that starts with no bullets cancels the poll.
		if (m_driveController.bulletCount > 0)
		{
			foreach (ZombieController zombie in m_roadsController.zombies)
			{
				if (zombie != null)
				{
					// Zombies behind the vehicle give a negative distance and are skipped.
					float distance = zombie.transform.position.x - DriveController.vehicle.position.x;
					if (distance >= 0 && distance <= 4.0f)
					{
						float distanceY = Mathf.Abs(zombie.transform.position.y - DriveController.vehicle.position.y);
						if (distanceY <= 0.5f && m_driveController.bulletCount > 0)
						{
							zombie.ShootZombie();
							m_driveController.bulletCount--;
							DriveController.vehicle.ShootEffect();
							m_topController.SetBulletCount(m_driveController.bulletCount);
						}
					}
				}
			}
		}
		else
		{
			CancelInvoke("ShootZombies");
		}
	}

	
	void AddCrashBox()
	{
		m_crashBox++;
	}

	void AddHitZombiesCount()
	{
		m_hitZombies++;
	}

	/// <summary>
	/// Gets the tip text.
	/// </summary>
	/// <returns>The tip text.</returns>
	TipController GetTipText()
	{
		// Looked up once under the canvas child TipPanel and cached for later tips.
		if (m_tipController == null)
		{
			Transform rootTransform = m_canvas.transform;
			m_tipController = rootTransform.FindChild("TipPanel").GetComponent<TipController>();
		}
		
		return m_tipController;
	}

	/// <summary>
	/// Raises the shoot zombie event.
	/// </summary>
	/// <param name="zombie">Zombie.</param>
	void OnShootZombie(Transform zombie)
	{
		// The bullet count shown is read again from DriveController after the zombie is hit.
		zombie.GetComponent<ZombieController>().ShootZombie();
		m_topController.SetBulletCount(m_driveController.bulletCount);
	}



	/// <summary>
	/// Raises the vehicle info event.
	/// </summary>
	/// <param name="type">Type.</param>
	void OnVehicleInfo(DriveController.InfoType type)
	{
		switch (type)
		{
		// An empty boost with the engine running sets OutOfBoost, shows a tip and opens the supply
		// panel. Any other boost event sets Boosting, which lets ListenVehicleVelocity treat an
		// empty fuel tank as still going.
		case DriveController.InfoType.Boost:
			m_dialController.SetBoost(m_driveController.boostOnDial);
				if (m_state != GameState.GameOver)
				{
					if (m_driveController.boostEmpty && m_driveController.startEngine)
					{
						m_state = GameState.OutOfBoost;
						string text = Localization.GetInstance().GetText(30);
						GetTipText().SetText(text);
						SupplyBoost();
					}
					else
					{
						m_state = GameState.Boosting;
					}
				}
				break;
		case DriveController.InfoType.Fuel:
			m_dialController.SetFuel(m_driveController.fuelOnDial);
				// Fuel events set OutOfFuel with a tip when empty, otherwise Accelerating. Either
				// state pauses Update's TooSlow countdown until ListenVehicleVelocity sets TooSlow
				// again.
				if (m_state != GameState.GameOver)
				{
					if (m_driveController.fuelEmpty && m_driveController.startEngine)
					{
						m_state = GameState.OutOfFuel;
						string text = Localization.GetInstance().GetText(31);
						GetTipText().SetText(text);
					}
					else
					{
						m_state = GameState.Accelerating;
					}
				}
				break;
		case DriveController.InfoType.Velocity:
			m_dialController.SetVelocity(m_driveController.velocity.x);
			break;
		default:
			break;
		}

	}
    
	public Sprite CaptureScreenShot()
	{
		// Works in pixels at 100 per world unit: the render covers the full screen, and a square
		// crop one screen height wide is taken from it.
		Rect sourceRect = new Rect(Vector2.zero, new Vector2(AppConfig.screenWidth * 100, AppConfig.screenHeight * 100));
		Rect camereViewRect = CameraRect.GetInstance().cameraViewRect;
		
		Vector3 vehiclePosition = DriveController.vehicle.position;
		Vector3 clipOffset = Vector3.zero;
		// Crop x offset in pixels: 0 when the vehicle is within half a view height of the view's
		// left edge, the right-most square less 10 pixels when near the right edge, otherwise
		// centered. For example, with view x 0, a 16 by 9 unit view and vehicle x 8, the offset is
		// 800 - 450 = 350.
		if (vehiclePosition.x - camereViewRect.position.x < camereViewRect.size.y / 2)
		{
			clipOffset.x = 0;
		} else if (vehiclePosition.x + camereViewRect.size.y / 2 > camereViewRect.position.x + camereViewRect.size.x)
		{
			clipOffset.x = (sourceRect.size.x - sourceRect.size.y - 10);
		} else {
			clipOffset.x = (vehiclePosition.x - camereViewRect.position.x) * 100 - sourceRect.size.y / 2;
		}
		
		// Show frame
		GameObject screenshotFrame = transform.parent.Find("ScreenshotFrame").gameObject;
		Vector3 tmpPos = Camera.main.transform.position;
		tmpPos.x = tmpPos.x -(AppConfig.screenWidth-AppConfig.screenHeight)/2;
		screenshotFrame.transform.position = tmpPos + clipOffset / 100;
		screenshotFrame.SetActive(true);
		
		// The main camera renders once into a temporary texture; ReadPixels then copies the crop
		// from the active render texture.
		RenderTexture renderTexture = new RenderTexture((int)sourceRect.size.x, (int)sourceRect.size.y, 1);
		Camera.main.targetTexture = renderTexture;
		Camera.main.Render();
		
		Rect rect = new Rect(new Vector2(clipOffset.x, 0), new Vector2(AppConfig.screenHeight * 100, AppConfig.screenHeight * 100));
		RenderTexture.active = renderTexture;
		Texture2D texture2D = new Texture2D((int)rect.size.x, (int)rect.size.y, TextureFormat.RGB24, false);
		texture2D.ReadPixels(rect, 0, 0);
		texture2D.Apply();
		
		// The camera target and active texture are reset before the temporary texture is
		// destroyed, so later frames render to the screen again.
		Camera.main.targetTexture = null;
		RenderTexture.active = null;
		Destroy(renderTexture);
		
		screenshotFrame.SetActive(false);
		
		// The sprite uses the square's side for both dimensions, with a centered pivot.
		return Sprite.Create(texture2D, 
		                     new Rect(Vector2.zero, new Vector2(rect.size.y, rect.size.y)), 
		                     new Vector2(0.5f, 0.5f));
	}
	
	void OnMessageBoxButtonClicked(MessageBoxController.ButtonType type)
	{
		// No shows the result dialog; Yes registers this object with PayController and starts a
		// payment whose outcome arrives in BuySecces.
		if (type == MessageBoxController.ButtonType.No) {
			CopyEnd();
		}	else if (type == MessageBoxController.ButtonType.Yes) {
            PayController.GetInstance().SetDelegate(this);
			//购买20元礼包
			PayController.GetInstance ().Pay ("001", "20",string.Empty);
		}
	}
    
	public void BuySecces(bool is_result){
		// On success the vehicle data is reset and the state, brake flag and ending timer are
		// cleared. The two polls that cancel themselves on GameOver are then scheduled again. On
		// failure the result dialog is shown.
		if(is_result){
			m_driveController.ResetData();
			m_state = GameState.EveryThingOK;
			m_driveController.brake = false;
			m_endingElapsedTime = 0;
			InvokeRepeating("ShowAdmireWord", 0.2f, kListenCrashBoxDeltaTime);
			InvokeRepeating("ListenVehicleVelocity", 0.2f, kListenVehicleDeltaTime);
		}else{
			CopyEnd();
		}
	}

	void SupplyBoost()
	{
		// The true argument also finds the controller when its object is inactive; demo runs never
		// open it.
		if(m_driveController.Demo() == false){
			m_canvas.GetComponentInChildren<Supplycontroller>(true).BoostEmpty(true);
		}
	}

	void ResetBoostData()
	{
		// Runs on the SUPPLY_BOOST notification.
		m_driveController.ResetBoostData();
	}

	/// <summary>
	/// Copies the end.
	/// </summary>
	void CopyEnd()
	{
		GameObject resultDialog;
		// Arabic localization loads a separate dialog prefab; either one is stretched over the
		// canvas.
		if( Localization.GetInstance().localization ==  GameDefine.LocalizationType.Arabic)
		{
			resultDialog = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "ResultDialogAr");
		}
		else
		{
			resultDialog = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "ResultDialog");
		}
		RectTransform dialogRectTransform = resultDialog.GetComponent<RectTransform>();
		dialogRectTransform.SetParent(m_canvas.transform);
		dialogRectTransform.localScale = Vector3.one;
		dialogRectTransform.anchoredPosition3D = Vector3.zero;
		dialogRectTransform.offsetMax = Vector2.zero;
		dialogRectTransform.offsetMin = Vector2.zero;

		ResultDialogController dialogController = dialogRectTransform.GetComponent<ResultDialogController>();
		dialogController.SetDay(DataManager.GetInstance().user.day);
		dialogController.SetDistances(DriveController.vehicle.position.x, m_roadsController.totalLength);
		// Average speed is the vehicle's absolute x divided by m_time, with m_time floored at
		// 0.001 s so that a zero time cannot divide by zero.
		dialogController.SetAverageSpeed(DriveController.vehicle.position.x / Mathf.Max(m_time, 0.001f));
		dialogController.SetZombiesHit(m_hitZombies);
		dialogController.SetScreenShot(CaptureScreenShot());
		// Road listening stops after the dialog is filled.
		m_roadsController.StopListeningRoad();
	}
	
	void DemoCopyEnd(MessageBoxController.ButtonType type)
	{
		// Only Yes loads the Garage; other button types do nothing here.
		if (type == MessageBoxController.ButtonType.Yes) {
            AssetLoader.LoadScene(AssetFamily.Scenes, "Garage");
		}
	}
	
	void accessoriesBreak(object data){
		// Runs on HIT_ACCESSORIES; the payload's string form is passed to the vehicle.
		string type = data.ToString ();
		DriveController.vehicle.accessoriesBreak (type);
	}
}
