/*
 * Builds a parallax strip of three sprite tiles parented to the main camera and picks their sprite
 * from the player's play count or the current city's config. Start measures the strip's covered
 * length and the tile spacing. Update pulls the strip back by a fifth of each camera step, so it
 * scrolls slower than the foreground. Whenever the covered length no longer reaches the screen
 * width, Update jumps the tile named by m_index ahead of the others, cycling bg0, bg1, bg2.
 */
using UnityEngine;
using Config;

public class BackgroundController : MonoBehaviour {
	private float m_length = 0f;
	private float m_lastCameraPosX = 0f;
	private int m_index = 0;
	private float m_distance = 0f;

	// Use this for initialization
	void Start () {
		transform.parent = Camera.main.transform;
		transform.localScale = new Vector3(AppConfig.contentScale * 1.3f, AppConfig.contentScale * 1.3f, 1f);
		transform.localPosition = new Vector3 (-AppConfig.screenWidth / 2 - 0.05f, -3.2f, 20);

		Transform bg0 = transform.FindChild ("bg0");
		Transform bg1 = transform.FindChild ("bg1");
		Transform bg2 = transform.FindChild ("bg2");
		SpriteRenderer spriteRenderer = bg2.GetComponent <SpriteRenderer>();
		// Covered length in unscaled local units, from bg0 to bg2's far edge plus one screen
		// width. Update's recycle test compares against this and grows it by one tile width per
		// jump.
		m_length = bg2.localPosition.x - bg0.localPosition.x +  spriteRenderer.bounds.size.x / transform.localScale.x + AppConfig.screenWidth;

		string currentLevel = Application.loadedLevelName;
		// Scene names are numeric, and integer division keeps the city part, e.g. scene "20003"
		// gives city 2. City 100 is then mapped to city 1.
		int cityId =int.Parse (currentLevel) / 10000;
		if (cityId ==100) {
			cityId=1;
		}
		ConfigCityItem cityCfg = Config.ConfigManager.GetInstance ().City.Query (cityId);
		if (DataManager.GetInstance ().user.times < 6) {
			//第一关永远不变
			bg0.GetComponent<SpriteRenderer> ().sprite = AssetLoader.LoadSprite (AssetFamily.ImageBackground, "bg001");
			bg1.GetComponent<SpriteRenderer> ().sprite = AssetLoader.LoadSprite (AssetFamily.ImageBackground, "bg001");
			bg2.GetComponent<SpriteRenderer> ().sprite = AssetLoader.LoadSprite (AssetFamily.ImageBackground, "bg001");
		}else{
		//随机关永远不变
			string bg=cityCfg.Background;
			bg0.GetComponent<SpriteRenderer> ().sprite = AssetLoader.LoadSprite (AssetFamily.ImageBackground, bg);
			bg1.GetComponent<SpriteRenderer> ().sprite = AssetLoader.LoadSprite (AssetFamily.ImageBackground, bg);
			bg2.GetComponent<SpriteRenderer> ().sprite = AssetLoader.LoadSprite (AssetFamily.ImageBackground, bg);
		}
			
		m_distance = bg1.localPosition.x - bg0.localPosition.x;
	}
	
	// Update is called once per frame
	void Update () {
		// Zero marks "not yet read", so the first frame shifts nothing.
		if (m_lastCameraPosX == 0f) 
		{
			m_lastCameraPosX = Camera.main.transform.position.x;
		}
		Vector3 position = transform.position;
		position.x -= (Camera.main.transform.position.x - m_lastCameraPosX) / 5;
		transform.position = position;

		m_lastCameraPosX = Camera.main.transform.position.x;

		if (m_length + transform.localPosition.x / transform.localScale.x < AppConfig.screenWidth) 
		{
			Transform child = transform.transform.FindChild (string.Format ("bg{0}", m_index));
			Vector3 childPosition = child.localPosition;
			SpriteRenderer spriteRenderer = child.GetComponent<SpriteRenderer>();
			// The tiles sit m_distance apart, so moving one by three spacings places it just after
			// the current last tile.
			childPosition.x += m_distance * 3;
			
			child.localPosition = childPosition;
			m_length += spriteRenderer.bounds.size.x / transform.localScale.x;
			m_index ++;
			if (m_index > 2) 
			{
				m_index = 0;
			}
		}
	}
}
