/*
 * Stand-in for UniverseLib's InputManager, not UniverseLib: it reads the mouse state that the host
 * sets, the left button being button 0.
 */
using UnityEngine;

namespace UniverseLib.Input
{
    public static class InputManager
    {
        public static Vector3 MousePosition { get; set; }
        // Set by the host for the one frame in which the left button goes down or up.
        public static bool LeftButtonDown, LeftButtonUp;

        public static bool GetMouseButtonDown(int button) => button == 0 && LeftButtonDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && LeftButtonUp;
    }
}
