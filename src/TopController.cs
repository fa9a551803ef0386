/*
 * Drives a top bar. Awake caches the user's times value, the first Canvas found and the bullet
 * count Text, and hooks the menu button; Start then disables that button while times is below 8. A
 * menu click calls showPauseAdView, opens a MenuDialog stretched over the canvas and listens for
 * its choice. Restart reloads the current scene, and Garage loads the Garage scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TopController : MonoBehaviour
{
    private Text m_bulletCountText;
	private Canvas m_canvas;
    private int m_times;
    
	// Use this for initialization
	void Awake ()
    {
		m_times = DataManager.GetInstance ().user.times;
		m_canvas = FindObjectOfType<Canvas> ();

		transform.Find ("MenuButton").GetComponent<Button> ().onClick.AddListener (OnMenuButtonClicked);
        m_bulletCountText = transform.Find("BulletImage").GetComponentInChildren<Text>();
    }

    void Start()
    {
        if (m_times < 8)
        {
            // Only the Button component is disabled, not its game object, so the button stays
            // visible but ignores clicks.
            transform.Find("MenuButton").GetComponent<Button>().enabled = false;
        }
    }
    
    public void SetBulletCount(int count)
    {
        m_bulletCountText.text = count.ToString();
    }

	private void OnMenuButtonClicked()
	{
		TencentAdForAndroid.GetInstance().showPauseAdView();
		
		GameObject menuDialog = AssetLoader.LoadGameObject (AssetFamily.PrefabUI, "MenuDialog");
		RectTransform menuDialogTransform = menuDialog.GetComponent<RectTransform> ();
		menuDialogTransform.SetParent (m_canvas.transform);
		menuDialogTransform.localScale = Vector3.one;
		menuDialogTransform.anchoredPosition3D = Vector3.zero;
		menuDialogTransform.offsetMax = Vector2.zero;
		menuDialogTransform.offsetMin = Vector2.zero;

		MenuDialogController menuDialoController = menuDialog.GetComponent<MenuDialogController> ();
		// The listener takes a MenuType, so this resolves to the one-argument overload below, not
		// the method itself.
		menuDialoController.onMenuClick.AddListener (OnMenuButtonClicked);
	}

	private void OnMenuButtonClicked(MenuDialogController.MenuType type)
	{
		// Menu types other than Restart and Garage do nothing here.
		if (type == MenuDialogController.MenuType.Restart) {
			AssetLoader.LoadScene(AssetFamily.SceneRoads, Application.loadedLevelName);
		} else if (type == MenuDialogController.MenuType.Garage) {
			AssetLoader.LoadScene(AssetFamily.Scenes, "Garage");
		}
	}
}
