/*
 * Shows a text tip for about three seconds. SetText activates the tip and fills it in, and Update
 * hides it once the timer passes 3.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipController : MonoBehaviour
{
	private Transform m_text;
	private float m_elapsedTime;

	public void SetText(string text)
	{
		if (m_text == null) {
			// The Text child is looked up lazily on the first call and then reused.
			m_text = transform.FindChild("Text");
		}
		
		// Empty text leaves the tip's visibility and its timer unchanged.
		if (text.Length > 0) {
			transform.gameObject.SetActive (true);
			m_text.GetComponent<Text> ().text = text;
			m_elapsedTime = 0.0f;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (m_elapsedTime < 3.0f) {
			m_elapsedTime += Time.deltaTime;
		} else {
			transform.gameObject.SetActive(false);
		}
	}
}
