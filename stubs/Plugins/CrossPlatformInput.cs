// Stand-in for Unity Standard Assets' CrossPlatformInput: named virtual axes, and the driving buttons' handler.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		private static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();

		public static float GetAxis(string name)
		{
			float value;
			return s_axes.TryGetValue(name, out value) ? value : 0f;
		}

		public static void SetAxis(string name, float value)
		{
			s_axes[name] = value;
		}
	}

	// On a driving button: while it is pressed and enabled, the axis that Name names holds Value; released or
	// switched off, the axis goes back to 0.
	public class ButtonHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		public string Name;
		public float Value = 1f;

		private bool m_pressed;

		public void OnPointerDown(PointerEventData eventData)
		{
			m_pressed = true;
			CrossPlatformInputManager.SetAxis(Name, Value);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			Release();
		}

		void OnDisable()
		{
			Release();
		}

		private void Release()
		{
			if (!m_pressed) return;
			m_pressed = false;
			CrossPlatformInputManager.SetAxis(Name, 0f);
		}
	}
}
