// Stand-in for Unity's Transform and RectTransform: hierarchy, paths, local and world position/rotation/scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_localPosition;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
		public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		/// <summary>
		/// Multiplies parent and local scales axis by axis and ignores rotation; Unity derives
		/// lossyScale from the world matrix, so the two differ once a rotated parent has a
		/// non-uniform scale.
		/// </summary>
		public Vector3 lossyScale { get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
			return m_parent == null ? v : m_parent.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(m_localRotation) * ((m_parent == null ? p : m_parent.InverseTransformPoint(p)) - m_localPosition);
			return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public void Rotate(Vector3 eulerAngles) { m_localRotation = m_localRotation * Quaternion.Euler(eulerAngles); }

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public Transform root { get { return m_parent == null ? this : m_parent.root; } }
		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index) { return m_children[index]; }
		public IEnumerator GetEnumerator() { return new List<Transform>(m_children).GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_parent) return;
			for (Transform t = p; t != null; t = t.m_parent)
				if (t == this) { Debug.LogError("SetParent: a transform can't be its own ancestor"); return; }
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (m_parent != null) m_parent.m_children.Remove(this);
			m_parent = p;
			if (p != null) p.m_children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Engine.Refresh(gameObject);
		}

		public void SetSiblingIndex(int index)
		{
			// A root transform stays where it is in this stub, whereas Unity reorders it among the
			// scene's root objects.
			if (m_parent == null) return;
			m_parent.m_children.Remove(this);
			m_parent.m_children.Insert(Mathf.Clamp(index, 0, m_parent.m_children.Count), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.m_children)
					if (c.gameObject.m_name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		internal virtual void CopyLocal(Transform src)
		{
			m_localPosition = src.m_localPosition;
			m_localRotation = src.m_localRotation;
			m_localScale = src.m_localScale;
		}

		// AddComponent<RectTransform> on an object with a plain Transform: same place in the hierarchy, same local values.
		internal void ReplaceWithRect()
		{
			RectTransform r = new RectTransform();
			r.m_gameObject = m_gameObject;
			r.CopyLocal(this);
			r.m_parent = m_parent;
			if (m_parent != null) m_parent.m_children[m_parent.m_children.IndexOf(this)] = r;
			r.m_children = m_children;
			foreach (Transform c in m_children) c.m_parent = r;
			m_gameObject.m_components[0] = r;
			m_gameObject.m_transform = r;
			m_destroyed = true;
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100f, 100f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		/// <summary>
		/// This is plain localPosition, with anchors and the parent's rect ignored; Unity measures
		/// it from the anchor reference point, so the two agree only when the anchors sit on the
		/// parent's pivot.
		/// </summary>
		public Vector2 anchoredPosition
		{
			get { return m_localPosition; }
			set { m_localPosition = new Vector3(value.x, value.y, m_localPosition.z); }
		}
		public Vector3 anchoredPosition3D { get { return m_localPosition; } set { m_localPosition = value; } }

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set
			{
				Vector2 d = value - offsetMin;
				sizeDelta -= d;
				anchoredPosition += Vector2.Scale(d, Vector2.one - pivot);
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set
			{
				Vector2 d = value - offsetMax;
				sizeDelta += d;
				anchoredPosition += Vector2.Scale(d, pivot);
			}
		}

		public Rect rect
		{
			get
			{
				RectTransform p = m_parent as RectTransform;
				Vector2 parentSize = p != null ? p.rect.size : new Vector2(Screen.width, Screen.height);
				Vector2 size = sizeDelta + Vector2.Scale(parentSize, anchorMax - anchorMin);
				return new Rect(-Vector2.Scale(size, pivot), size);
			}
		}

		internal override void CopyLocal(Transform src)
		{
			base.CopyLocal(src);
			RectTransform r = src as RectTransform;
			if (r == null) return;
			anchorMin = r.anchorMin;
			anchorMax = r.anchorMax;
			sizeDelta = r.sizeDelta;
			pivot = r.pivot;
		}
	}
}
