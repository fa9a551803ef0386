/*
 * Caches the StartText and PromptText children in Awake and exposes their text through starttext
 * and promptext, so the properties work only after Awake has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideController : MonoBehaviour {

	private Text m_startText;

	private Text m_promptText;






	private void Awake()
	{

		m_startText = transform.Find("StartText").GetComponent<Text>();

		m_promptText = transform.Find("PromptText").GetComponent<Text>();

	}
	



	public string starttext
	{
		get
		{
			return m_startText.text;

		}
		set
		{
		    m_startText.text = value;

		}

	}


	public string promptext
	{
		get
		{
			return m_promptText.text;
			
		}
		set{

			 m_promptText.text = value;

		}

	}


}
