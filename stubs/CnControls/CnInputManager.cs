// Stand-in for the touch joystick package (CnControls): hands the axes on to Input.GetAxis, which
// the host sets.
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        public static float GetAxis(string axisName) => Input.GetAxis(axisName);
    }
}
