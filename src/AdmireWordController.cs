/*
 * Parents this object to the main camera, starts it just past the right screen edge and slides it
 * left each physics step. While it crosses the centre band, global time slows, and once it has
 * passed that band, time returns to normal. It is destroyed after it leaves the left edge.
 */
using UnityEngine;

public class AdmireWordController : MonoBehaviour {
	
	private const float kMoveDelta = 0.6f;
	private const float kTimeScale = 0.15f;
	private const float kTimeScaleRadius = 0.9f;

	// Use this for initialization
	void Start () {
		transform.SetParent(Camera.main.transform);

		transform.localPosition = new Vector3(AppConfig.screenWidth / 2 + 2, 0, 0);
		transform.transform.localScale = new Vector3(AppConfig.contentScale, AppConfig.contentScale, 1);
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		Vector3 lp = transform.localPosition; 

		// Inside ±0.9 units, timeScale eases halfway toward 0.15 each step (1, 0.575, 0.3625…).
		// Because the move below is multiplied by timeScale, the word crawls while it is inside
		// this band.
		if (lp.x <= kTimeScaleRadius && lp.x > -kTimeScaleRadius) {
			if (Time.timeScale != kTimeScale) {
				Time.timeScale = Mathf.Lerp (Time.timeScale, kTimeScale, 0.5f);
			}
		} else if (lp.x <= -kTimeScaleRadius && Time.timeScale != 1) {
			Time.timeScale = Mathf.Lerp (Time.timeScale, 1, 0.5f);
		}
		lp.x -= kMoveDelta * Time.timeScale;
		transform.localPosition = lp;

		if (lp.x <= -AppConfig.screenWidth / 2 - 2) {
			Destroy(gameObject);
		} 
	}
}
