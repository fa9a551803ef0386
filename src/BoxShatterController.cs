/*
 * Remembers the starting layout of a shatter prefab's pieces so pooled copies can be put back
 * together. Awake records each child's local position and rotation once per object name into a
 * static table. Reset, run on reuse, zeroes each piece's motion, restores its recorded pose and
 * reactivates it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoxShatterController : MonoBehaviour {

	/// <summary>
	/// Keyed by object name, then by child name. Nothing removes entries, so the first instance
	/// seen under a name defines that name's layout.
	/// </summary>
	private static Dictionary<string, Dictionary<string, ShatterInfo>> s_shatters = new Dictionary<string, Dictionary<string, ShatterInfo>>();

	private class ShatterInfo
	{
		public Vector3 localPosition
		{
			get; set;
		}
		
		public Vector3 localEulerAngles
		{
			get; set;
		}
	}

	void Awake() {
		Dictionary<string, ShatterInfo> shatterInfo = null;
		if (!s_shatters.TryGetValue (name, out shatterInfo)) {
			shatterInfo = new Dictionary<string, ShatterInfo>();
			for (int i = 0; i < transform.childCount; i++) {
				Transform child = transform.GetChild(i);
				ShatterInfo info = new ShatterInfo();
				info.localPosition = child.localPosition;
				info.localEulerAngles = child.localEulerAngles;
				// Two children with the same name would make Add throw.
				shatterInfo.Add(child.name, info);
			}
			s_shatters.Add(name, shatterInfo);
		}
	}

	public void Reset() {
		Dictionary<string, ShatterInfo> shatterInfo = null;
		if (!s_shatters.TryGetValue (name, out shatterInfo)) {
			Debug.LogErrorFormat("BoxShatterController.Reset() - 找不到[{0}]的碎片信息", name);
			return;
		}

		for (int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild(i);
			ShatterInfo info =null;
			if( !shatterInfo.TryGetValue(child.name, out info) ) {
				Debug.LogErrorFormat("BoxShatterController.Reset() - 找不到[{0}]碎片信息", child.name);
				// An unknown piece ends the loop, so later pieces keep their current state.
				break;
			}

			Rigidbody2D rg = child.GetComponent<Rigidbody2D>();
			rg.velocity = Vector2.zero;
			rg.angularVelocity = 0;
			child.localPosition = info.localPosition;
			child.localRotation = Quaternion.Euler(info.localEulerAngles);
			child.gameObject.SetActive(true);
		}
	}
}
