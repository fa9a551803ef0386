/*
 * Creates an SDK singleton on wake, then loads the login scene two seconds after Start.
 */
using UnityEngine;

public class HealthBulletin : MonoBehaviour {

	void Awake()
	{

		SingletonMono<MSDKForAndroid>.GetInstance();


	}
	// Use this for initialization
	void Start () {
	
		Invoke ("LoadNextScene",2f);
	
	}

	private void LoadNextScene()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("LoginForTencent");

	}
}
