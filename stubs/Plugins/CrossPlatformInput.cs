// Stand-in for Unity Standard Assets' CrossPlatformInput: named virtual axes, and the driving buttons' handler.
using System.Collections.Generic;
using UnityEngine;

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

	// On a driving button; the host sets the axis that Name names when it touches the button.
	public class ButtonHandler : MonoBehaviour
	{
		public string Name;
	}
}
