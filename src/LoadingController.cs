/*
 * Runs the startup screen. The Start coroutine initialises the asset loader and loads each asset
 * bundle in turn, raising m_siderValue as a progress target, while LateUpdate eases the slider
 * toward that target. When the slider is nearly full, it reveals the two mode buttons. Each button
 * saves a pattern value, then picks either the first road scene or the garage based on the saved
 * times count.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Config;

public class LoadingController : MonoBehaviour {

	[SerializeField] 
	private Button m_commonButton;

	[SerializeField] 
	private Button m_infiniteButton;


	[SerializeField]
	private Slider m_sider;

	private float m_siderValue;
	
	[SerializeField]
	[Range(10,20)]
	private float m_siderSpeed = 10f;
	
	private void Awake()
	{
		QualitySettings.vSyncCount = 0;
		
		Application.targetFrameRate = 60;

		TencentAdForAndroid.GetInstance().showStartAdView();

		m_commonButton.onClick.AddListener(OnCommonButtonClicked);

		m_infiniteButton.onClick.AddListener(OnInfiniteButtonClicked);
	}

	private IEnumerator Start () {

		yield return AssetLoader.Initialize();

		m_siderValue = 0.05f;
		//config
		yield return AssetLoader.LoadAssetBundle(AssetFamily.Config);
		
		m_siderValue = 0.1f;
		//music
		yield return AssetLoader.LoadAssetBundle(AssetFamily.Musics);
		
		m_siderValue = 0.2f;
		//mixer
		yield return AssetLoader.LoadAssetBundle(AssetFamily.AudioMixers);
		
		m_siderValue = 0.3f;
		//ui
		yield return AssetLoader.LoadAssetBundle(AssetFamily.PrefabUI);
		
		m_siderValue = 0.4f;
		//vihicle
		yield return AssetLoader.LoadAssetBundle(AssetFamily.PrefabVehicle);
		
		m_siderValue = 0.5f;
		//scenes
		yield return AssetLoader.LoadAssetBundle(AssetFamily.Scenes);
		
		m_siderValue = 0.6f;
		//scenesroad
		yield return AssetLoader.LoadAssetBundle(AssetFamily.SceneRoads);

		m_siderValue = 0.7f;
		//particle

		yield return AssetLoader.LoadAssetBundle(AssetFamily.Particles);

		m_siderValue = 0.8f;

		// The localisation code is handed to the config manager before Load, after the Config
		// bundle has been loaded.
		Config.ConfigManager.GetInstance().localized = Localization.GetInstance().localizationCode;

		Config.ConfigManager.GetInstance().Load();

		m_siderValue = 1f;
		
		
	}

	private void OnDestroy()
	{
		AssetLoader.UnloadAssetBundle(AssetFamily.Config);
	}
	
	private void LateUpdate()
	{
		// 0.995 is reached only once the target is 1, so the buttons appear after config loading
		// finishes. The infinite button stays non-interactable while times is 7 or less.
		if(m_sider.value >= 0.995f)
    	{
			m_commonButton.gameObject.SetActive(true);

			m_infiniteButton.gameObject.SetActive(true);
			
			DataManager.GetInstance().Reload();

			if(DataManager.GetInstance().user.times <= 7)
			{

				m_infiniteButton.interactable = false;

			}
			
			m_sider.gameObject.SetActive(false);
    	}
		
		m_sider.value = Mathf.Lerp(m_sider.value,m_siderValue,Time.deltaTime * m_siderSpeed);
	}


	private void OnCommonButtonClicked()
	{
	
		DataManager.GetInstance().user.pattern = 1;
		
		DataManager.GetInstance().Save();
		
		int time = DataManager.GetInstance().user.times;
		
		// Below 6, the fixed road scene 1000001 is loaded instead of the garage.
		if(time < 6)
		{
			TencentAdForAndroid.GetInstance().hideFloatingAdView();

			AssetLoader.LoadScene(AssetFamily.SceneRoads,1000001.ToString());

			
		}
		else
		{
			SceneManager.LoadScene("Garage");
		}

	
	}


	private void OnInfiniteButtonClicked()
	{
		DataManager.GetInstance().Reload();

		DataManager.GetInstance().user.pattern = 0;
		
		DataManager.GetInstance().Save();
		
		int time = DataManager.GetInstance().user.times;
		
		if(time < 6)
		{

			TencentAdForAndroid.GetInstance().hideFloatingAdView();
			
			AssetLoader.LoadScene(AssetFamily.SceneRoads,1000001.ToString());
			
			
		}
		else
		{
			SceneManager.LoadScene("Garage");
		}
	
	}




}
