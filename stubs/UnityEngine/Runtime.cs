// Stand-in for Unity's UnityEngine: time, input, cursor and cameras, with the members the mod calls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        // The stand-in's frames are 1/100 s of game time.
        internal const float frameTime = 0.01f;

        // The frame's scaled time in Update, the fixed step in FixedUpdate.
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
    }

    public enum KeyCode
    {
        R,
        M,
        LeftShift,
        JoystickButton5
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);

        // True only in the frame the key went down.
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        // Host side: the player presses a key, down in the next frame.
        public static void Press(KeyCode key)
        {
            if (held.Add(key))
            {
                down.Add(key);
            }
        }

        public static void Release(KeyCode key) => held.Remove(key);
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Rect rect = new Rect(0, 0, 1, 1);
        public int cullingMask = -1;

        // The enabled camera tagged "MainCamera".
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
    }
}
