/*
 * Passes a scrollbar's value on to a named cross-platform input axis.
 */
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public class InputAxisScrollbar : MonoBehaviour
    {
        public string axis;             	// The name of the axis to be used.


		void Update()
        {
        }


        public void HandleInput(float value)
        {
            // Maps 0..1 onto -1..1, so 0.25 becomes -0.5.
            CrossPlatformInputManager.SetAxis(axis, value*2 - 1);
        }
    }
}
