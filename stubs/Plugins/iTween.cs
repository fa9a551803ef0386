// Stand-in for the iTween plug-in: MoveTo eases a GameObject to a position over time, then sends its oncomplete message.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeOutExpo, easeInOutExpo }

	private Vector3 m_from;
	private Vector3 m_to;
	private float m_time;
	private float m_elapsed;
	private bool m_isLocal;
	private EaseType m_easeType;
	private string m_onComplete;
	private GameObject m_onCompleteTarget;
	private object m_onCompleteParams;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		// An odd trailing argument is dropped, whereas iTween logs an error and returns null.
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	// Keys (any case): position (Vector3 or Transform), x, y, z, time (default 1), islocal, easetype (default easeOutExpo),
	// oncomplete, oncompletetarget (default the moved object), oncompleteparams.
	public static void MoveTo(GameObject target, Hashtable args)
	{
		// Keys that iTween honours, such as delay, speed and looptype, are ignored here.
		Hashtable a = new Hashtable();
		foreach (DictionaryEntry e in args)
			a[e.Key.ToString().ToLowerInvariant()] = e.Value;

		iTween tween = target.AddComponent<iTween>();
		tween.m_isLocal = a.ContainsKey("islocal") && (bool)a["islocal"];
		tween.m_from = tween.m_isLocal ? target.transform.localPosition : target.transform.position;
		Vector3 to = tween.m_from;
		if (a["position"] is Transform)
			to = tween.m_isLocal ? ((Transform)a["position"]).localPosition : ((Transform)a["position"]).position;
		else if (a["position"] is Vector3)
			to = (Vector3)a["position"];
		if (a.ContainsKey("x"))
			to.x = Convert.ToSingle(a["x"]);
		if (a.ContainsKey("y"))
			to.y = Convert.ToSingle(a["y"]);
		if (a.ContainsKey("z"))
			to.z = Convert.ToSingle(a["z"]);
		tween.m_to = to;
		tween.m_time = a.ContainsKey("time") ? Convert.ToSingle(a["time"]) : 1f;
		// Only an EaseType value works here; iTween also accepts its name as a string.
		tween.m_easeType = a.ContainsKey("easetype") ? (EaseType)a["easetype"] : EaseType.easeOutExpo;
		tween.m_onComplete = a["oncomplete"] as string;
		tween.m_onCompleteTarget = (a["oncompletetarget"] as GameObject) ?? target;
		tween.m_onCompleteParams = a["oncompleteparams"];
	}

	void Update()
	{
		m_elapsed += Time.deltaTime;
		float t = m_time > 0f ? Math.Min(m_elapsed / m_time, 1f) : 1f;
		Vector3 p = t >= 1f ? m_to : m_from + (m_to - m_from) * Ease(t);
		if (m_isLocal)
			transform.localPosition = p;
		else
			transform.position = p;
		if (t < 1f)
			return;

		Destroy(this);
		if (m_onComplete != null && m_onCompleteTarget != null)
		{
			if (m_onCompleteParams != null)
				m_onCompleteTarget.transform.SendMessage(m_onComplete, m_onCompleteParams, SendMessageOptions.DontRequireReceiver);
			else
				m_onCompleteTarget.transform.SendMessage(m_onComplete, SendMessageOptions.DontRequireReceiver);
		}
	}

	private float Ease(float t)
	{
		switch (m_easeType)
		{
			case EaseType.easeOutExpo:
				return 1f - (float)Math.Pow(2, -10 * t);
			case EaseType.easeInOutExpo:
				t *= 2f;
				return t < 1f ? 0.5f * (float)Math.Pow(2, 10 * (t - 1)) : 0.5f * (2f - (float)Math.Pow(2, -10 * (t - 1)));
			default:
				return t;
		}
	}
}
