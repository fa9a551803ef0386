/*
 * Replaces the sibling Text with localized text at start; an id of 0 leaves the authored text in
 * place.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class Localized : MonoBehaviour
{
	[SerializeField]
	int m_textId;

	public void Start()
	{
	    if(m_textId != 0)
	    {
	        GetComponent<Text>().text = Localization.GetInstance().GetText(m_textId);
		}
	}
}
