// Stand-in for UnityEngine (Unity engine): Input (mouse, keys, touches) fed by a host through Engine-side setters; no device is read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Holds the input of the current frame as sets of held, pressed and released keys, typed text
    /// and touches, all filled by a host through the Simulate calls. Every query first rolls the
    /// state: a press simulated at frame 5 still shows at frame 6 and is cleared from frame 7,
    /// whereas Unity keeps a key-down for one frame only.
    /// </summary>
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum TouchType { Direct = 0, Indirect = 1, Stylus = 2 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
        public float maximumPossiblePressure { get; set; }
        public TouchType type { get; set; }
        public float radius { get; set; }
        public float radiusVariance { get; set; }
        public float altitudeAngle { get; set; }
        public float azimuthAngle { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Delete = 127, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293, F13 = 294, F14 = 295, F15 = 296,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64, LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightCommand = 309, RightApple = 309, RightWindows = 312, AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329
    }

    public enum IMECompositionMode { Auto = 0, On = 1, Off = 2 }

    /// <summary>Input state of the current frame. Nothing reads a device: a host or test sets it through the Simulate* calls.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        static readonly List<Touch> s_Touches = new List<Touch>();
        static int s_StateFrame = -1;
        static Vector3 s_MousePosition;

        // Key and button presses last for the frame that follows them (the one in which Update sees them).
        static void Roll() { if (s_StateFrame != Time.frameCount && s_StateFrame >= 0 && Time.frameCount > s_StateFrame + 1) { s_Down.Clear(); s_Up.Clear(); s_Typed = ""; s_Touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled); } }
        internal static void ResetState() { s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); s_Touches.Clear(); s_StateFrame = -1; s_MousePosition = Vector3.zero; s_Typed = ""; }

        /// <summary>Stand-in only: presses or releases a key (or mouse button as KeyCode.Mouse0..) for the next frame.</summary>
        public static void SimulateKey(KeyCode key, bool down)
        {
            Roll(); s_StateFrame = Time.frameCount;
            if (down) { if (s_Held.Add(key)) s_Down.Add(key); }
            else if (s_Held.Remove(key)) s_Up.Add(key);
        }
        /// <summary>Stand-in only: text typed on the keyboard, seen in inputString during the next frame.</summary>
        public static void SimulateText(string text) { Roll(); s_StateFrame = Time.frameCount; s_Typed += text ?? ""; }
        /// <summary>Stand-in only: moves the mouse pointer.</summary>
        public static void SimulateMouse(Vector3 position) { s_MousePosition = position; }
        /// <summary>Stand-in only: sets the touches seen in the next frame.</summary>
        public static void SimulateTouches(params Touch[] touches) { Roll(); s_StateFrame = Time.frameCount; s_Touches.Clear(); s_Touches.AddRange(touches); }

        public static LocationService location { get; } = new LocationService();
        public static Compass compass { get; } = new Compass();
        public static Vector3 mousePosition { get { return s_MousePosition; } }
        public static Vector2 mouseScrollDelta { get; set; }
        /// <summary>
        /// Fixed true here whatever hardware exists, as is touchSupported below, whereas Unity
        /// reports the devices it finds.
        /// </summary>
        public static bool mousePresent { get { return true; } }
        public static bool anyKey { get { Roll(); return s_Held.Count > 0; } }
        public static bool anyKeyDown { get { Roll(); return s_Down.Count > 0; } }
        static string s_Typed = "";
        public static string inputString { get { Roll(); return s_Typed; } }
        public static bool touchSupported { get { return true; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        /// <summary>
        /// IME state, composition text and acceleration are fixed values here rather than read from
        /// the system.
        /// </summary>
        public static bool imeIsSelected { get { return false; } }
        public static string compositionString { get { return ""; } }
        public static IMECompositionMode imeCompositionMode { get; set; }
        public static Vector2 compositionCursorPos { get; set; }
        public static Vector3 acceleration { get { return Vector3.zero; } }
        public static bool backButtonLeavesApp { get; set; }
        public static int touchCount { get { Roll(); return s_Touches.Count; } }
        public static Touch[] touches { get { Roll(); return s_Touches.ToArray(); } }
        public static Touch GetTouch(int index) { Roll(); if (index < 0 || index >= s_Touches.Count) throw new ArgumentException("Index out of bounds."); return s_Touches[index]; }

        public static bool GetKey(KeyCode key) { Roll(); return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { Roll(); return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { Roll(); return s_Up.Contains(key); }
        public static bool GetKey(string name) { return GetKey(Parse(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(Parse(name)); }
        /// <summary>
        /// Names are matched against KeyCode member names with spaces dropped and case ignored, so
        /// a Unity key name that differs from its member name, such as "up" for the up arrow,
        /// throws here.
        /// </summary>
        static KeyCode Parse(string name) { return Enum.TryParse(name.Replace(" ", ""), true, out KeyCode k) ? k : throw new ArgumentException("Input Key named: " + name + " is unknown"); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        /// <summary>
        /// There is no smoothing: this returns the raw -1, 0 or 1 from the keys, whereas Unity
        /// eases the value by the axis sensitivity and gravity.
        /// </summary>
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
        public static float GetAxisRaw(string axisName)
        {
            // Any other name gives 0, whereas Unity throws for an axis that is not set up.
            switch (axisName)
            {
                case "Horizontal": return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1 : 0);
                case "Vertical": return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1 : 0);
                case "Mouse ScrollWheel": return mouseScrollDelta.y;
                default: return 0f;
            }
        }
        public static bool GetButton(string buttonName) { return ButtonKey(buttonName).Any(GetKey); }
        public static bool GetButtonDown(string buttonName) { return ButtonKey(buttonName).Any(GetKeyDown); }
        public static bool GetButtonUp(string buttonName) { return ButtonKey(buttonName).Any(GetKeyUp); }
        /// <summary>
        /// The button table is fixed in code rather than read from the input settings.
        /// </summary>
        static KeyCode[] ButtonKey(string name)
        {
            switch (name)
            {
                case "Fire1": return new[] { KeyCode.Mouse0, KeyCode.LeftControl };
                case "Fire2": return new[] { KeyCode.Mouse1, KeyCode.LeftAlt };
                case "Fire3": return new[] { KeyCode.Mouse2, KeyCode.LeftShift };
                case "Jump": return new[] { KeyCode.Space };
                case "Submit": return new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space };
                case "Cancel": return new[] { KeyCode.Escape };
                default: throw new ArgumentException("Input Button " + name + " is not setup.");
            }
        }
        public static void ResetInputAxes() { s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); }
    }

    public enum LocationServiceStatus { Stopped = 0, Initializing = 1, Running = 2, Failed = 3 }
    public struct LocationInfo
    {
        public float latitude { get; internal set; }
        public float longitude { get; internal set; }
        public float altitude { get; internal set; }
        public float horizontalAccuracy { get; internal set; }
        public float verticalAccuracy { get; internal set; }
        public double timestamp { get; internal set; }
    }
    /// <summary>This machine has no location sensor: the service is never enabled by the user and a start fails.</summary>
    public class LocationService
    {
        public bool isEnabledByUser { get { return false; } }
        public LocationServiceStatus status { get; private set; }
        public LocationInfo lastData { get { if (status != LocationServiceStatus.Running) Debug.Log("Location service updates are not enabled. Check LocationService.status before querying last location."); return new LocationInfo(); } }
        public void Start() { Start(10f, 10f); }
        public void Start(float desiredAccuracyInMeters) { Start(desiredAccuracyInMeters, 10f); }
        public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters) { status = LocationServiceStatus.Failed; }
        public void Stop() { status = LocationServiceStatus.Stopped; }
    }
    public class Compass
    {
        public bool enabled { get; set; }
        public float magneticHeading { get { return 0f; } }
        public float trueHeading { get { return 0f; } }
        public float headingAccuracy { get { return -1f; } }
        public Vector3 rawVector { get { return Vector3.zero; } }
        public double timestamp { get { return 0; } }
    }
}
