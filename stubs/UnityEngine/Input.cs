// Stand-in for Unity's UnityEngine (Input, KeyCode), written from the game's calls.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Keys and mouse buttons, as the host pressed them for the current frame.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<int> pendingMouseDown = new HashSet<int>();
        internal static readonly HashSet<int> pendingMouseUp = new HashSet<int>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<int> mouseDown = new HashSet<int>();
        private static readonly HashSet<int> mouseUp = new HashSet<int>();
        private static readonly HashSet<int> mouseHeld = new HashSet<int>();
        internal static Vector3 mouse;

        public static Vector3 mousePosition
        {
            get { return mouse; }
        }

        public static bool anyKeyDown
        {
            get { return keysDown.Count > 0 || mouseDown.Count > 0; }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return mouseHeld.Contains(button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return mouseDown.Contains(button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return mouseUp.Contains(button);
        }

        /// <summary>What the host pressed becomes this frame's input.</summary>
        internal static void BeginFrame()
        {
            keysDown.UnionWith(pendingKeys);
            mouseDown.UnionWith(pendingMouseDown);
            mouseUp.UnionWith(pendingMouseUp);
            mouseHeld.UnionWith(pendingMouseDown);
            mouseHeld.ExceptWith(pendingMouseUp);
            pendingKeys.Clear();
            pendingMouseDown.Clear();
            pendingMouseUp.Clear();
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            mouseDown.Clear();
            mouseUp.Clear();
        }

        internal static void Reset()
        {
            pendingKeys.Clear();
            pendingMouseDown.Clear();
            pendingMouseUp.Clear();
            EndFrame();
            mouseHeld.Clear();
            mouse = new Vector3(0, 0, 0);
        }
    }

    /// <summary>Key names (the ones the game reads and the host presses).</summary>
    public enum KeyCode
    {
        /// <summary>
        /// Only six keys, numbered from 0 in declaration order, unlike Unity's KeyCode, which has
        /// many more and gives keys their character codes (Tab is 9, Space is 32), so casting a
        /// KeyCode to or from int gives different numbers here.
        /// </summary>
        Tab,
        Return,
        Escape,
        Space,
        B,
        M
    }
}
