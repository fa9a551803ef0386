using UnityEngine;

public class ConfigTest : MonoBehaviour {
	public Object m_zombie;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
