// Stand-in for UnityEngine (Unity engine): Application, Screen, SystemInfo and PlayerPrefs, on this machine's folders and clock.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20, PS4 = 25, XboxOne = 27, tvOS = 31, Switch = 32, Lumin = 33, Stadia = 34, CloudRendering = 35, GameCoreXboxSeries = 36, GameCoreXboxOne = 37, PS5 = 38, EmbeddedLinuxArm64 = 39, EmbeddedLinuxArm32 = 40, EmbeddedLinuxX64 = 41, EmbeddedLinuxX86 = 42, LinuxServer = 43, WindowsServer = 44, OSXServer = 45 }
    public enum SystemLanguage { Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42, Hungarian = 18 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum ApplicationInstallMode { Unknown = 0, Store = 1, DeveloperBuild = 2, Adhoc = 3, Enterprise = 4, Editor = 5 }
    public enum ApplicationSandboxType { Unknown = 0, NotSandboxed = 1, Sandboxed = 2, SandboxBroken = 3 }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
    public enum UserAuthorization { WebCam = 1, Microphone = 2 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);
        public delegate void LowMemoryCallback();

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event LowMemoryCallback lowMemory;
        public static event Action<bool> focusChanged;
        public static event Action quitting;
        public static event Func<bool> wantsToQuit;
        public static event Action<string> deepLinkActivated;
        [Obsolete] public static void RegisterLogCallback(LogCallback handler) { logMessageReceived += handler; }
        [Obsolete] public static void RegisterLogCallbackThreaded(LogCallback handler) { logMessageReceivedThreaded += handler; }

        internal static void RaiseMain(string m, string st, LogType t) { var h = logMessageReceived; if (h == null) return; try { h(m, st, t); } catch (Exception e) { Console.Error.WriteLine("logMessageReceived handler failed: " + e); } }
        internal static void RaiseThreaded(string m, string st, LogType t) { var h = logMessageReceivedThreaded; if (h == null) return; try { h(m, st, t); } catch (Exception e) { Console.Error.WriteLine("logMessageReceivedThreaded handler failed: " + e); } }

        // The per-user data folder of this machine, or DURAK_DATA_DIR when set.
        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("DURAK_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    var root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
                    if (string.IsNullOrEmpty(root)) root = Path.Combine(Path.GetTempPath(), Environment.UserName);
                    dir = Path.Combine(root, companyName, productName);
                }
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static string temporaryCachePath { get { var d = Path.Combine(Path.GetTempPath(), companyName, productName); Directory.CreateDirectory(d); return d; } }
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        /// <summary>
        /// consoleLogPath is always empty here, while Unity on desktop platforms gives the path of
        /// the player's log file.
        /// </summary>
        public static string consoleLogPath { get { return ""; } }
        public static string absoluteURL { get { return ""; } }

        static Assembly Main { get { return Assembly.GetEntryAssembly() ?? typeof(Application).Assembly; } }
        public static string productName { get { return Environment.GetEnvironmentVariable("DURAK_PRODUCT_NAME") ?? typeof(Application).Assembly.GetName().Name; } }
        public static string companyName { get { return Environment.GetEnvironmentVariable("DURAK_COMPANY_NAME") ?? "DefaultCompany"; } }
        public static string identifier { get { return Environment.GetEnvironmentVariable("DURAK_APP_ID") ?? ("com." + companyName + "." + productName).ToLowerInvariant(); } }
        [Obsolete] public static string bundleIdentifier { get { return identifier; } }
        // The version set for the build: DURAK_APP_VERSION, else the assembly's version.
        public static string version
        {
            get
            {
                var v = Environment.GetEnvironmentVariable("DURAK_APP_VERSION");
                if (!string.IsNullOrEmpty(v)) return v;
                var a = typeof(Application).Assembly;
                var info = a.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
                if (!string.IsNullOrEmpty(info)) return info.Split('+')[0];
                var n = a.GetName().Version;
                return n == null ? "0.0.0" : n.Major + "." + n.Minor + "." + Math.Max(0, n.Build);
            }
        }
        public static string buildGUID { get { return ""; } }
        public static string installerName { get { return ""; } }
        public static ApplicationInstallMode installMode { get { return ApplicationInstallMode.Unknown; } }
        public static ApplicationSandboxType sandboxType { get { return ApplicationSandboxType.NotSandboxed; } }
        public static bool genuine { get { return true; } }
        public static bool genuineCheckAvailable { get { return false; } }
        public static string cloudProjectId { get { return ""; } }

        public static RuntimePlatform platform
        {
            get
            {
                if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
                if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
                if (OperatingSystem.IsAndroid()) return RuntimePlatform.Android;
                if (OperatingSystem.IsIOS()) return RuntimePlatform.IPhonePlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static bool isConsolePlatform { get { return false; } }
        /// <summary>
        /// isBatchMode is always true in this stub, while Unity reports true only when the player
        /// was started with the -batchmode argument.
        /// </summary>
        public static bool isBatchMode { get { return true; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get; private set; } = true;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        [Obsolete] public static int levelCount { get { return SceneManagement.SceneManager.sceneCountInSettings; } }
        [Obsolete] public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
        [Obsolete] public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }
        [Obsolete] public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }

        public static SystemLanguage systemLanguage
        {
            get
            {
                var c = CultureInfo.CurrentUICulture;
                while (c != null && !c.IsNeutralCulture && c.Parent != null && c.Parent != CultureInfo.InvariantCulture) c = c.Parent;
                string n = c == null ? "" : c.EnglishName;
                if (n.StartsWith("Chinese")) return SystemLanguage.Chinese;
                if (n.StartsWith("Norwegian")) return SystemLanguage.Norwegian;
                foreach (SystemLanguage l in Enum.GetValues(typeof(SystemLanguage))) if (n.StartsWith(l.ToString())) return l;
                return c == CultureInfo.InvariantCulture ? SystemLanguage.English : SystemLanguage.Unknown;
            }
        }

        public static NetworkReachability internetReachability
        {
            get
            {
                try
                {
                    foreach (var ni in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
                        if (ni.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up && ni.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Loopback)
                            return ni.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Wwanpp || ni.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Wwanpp2 ? NetworkReachability.ReachableViaCarrierDataNetwork : NetworkReachability.ReachableViaLocalAreaNetwork;
                    return NetworkReachability.NotReachable;
                }
                catch (Exception) { return NetworkReachability.ReachableViaLocalAreaNetwork; }
            }
        }

        /// <summary>Opens nothing here: the address is logged.</summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            // No advertising service on this machine: the callback hears that tracking is off.
            delegateMethod?.Invoke("", false, "Advertising identifier is not supported on this platform");
            return false;
        }
        public static bool quitRequested { get; private set; }
        /// <summary>Tells the scripts the application quits (OnApplicationQuit, quitting); the process itself keeps running for the host.</summary>
        public static void Quit() { Quit(0); }
        public static void Quit(int exitCode)
        {
            if (wantsToQuit != null) foreach (Func<bool> f in wantsToQuit.GetInvocationList()) if (!f()) return;
            quitRequested = true;
            Engine.Broadcast("OnApplicationQuit", null);
            quitting?.Invoke();
            Debug.Log("Application.Quit(" + exitCode + ")");
        }
        public static void Unload() { }
        /// <summary>
        /// Any non-empty name counts as loadable in this stub, while Unity answers true only for a
        /// scene that is included in the build.
        /// </summary>
        public static bool CanStreamedLevelBeLoaded(string levelName) { return !string.IsNullOrEmpty(levelName); }
        public static bool CanStreamedLevelBeLoaded(int levelIndex) { return levelIndex >= 0 && levelIndex < SceneManagement.SceneManager.sceneCountInSettings; }
        public static bool HasUserAuthorization(UserAuthorization mode) { return false; }
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) { var op = new AsyncOperation(); op.Finish(); return op; }
        public static void ExternalCall(string functionName, params object[] args) { }
        /// <summary>
        /// This stub always returns ScriptOnly, and SetStackTraceLogType below ignores its
        /// arguments, while Unity returns the type last set for each log type.
        /// </summary>
        public static StackTraceLogType GetStackTraceLogType(LogType logType) { return StackTraceLogType.ScriptOnly; }
        public static void SetStackTraceLogType(LogType logType, StackTraceLogType stackTraceType) { }

        // For a host: tells the scripts the application lost or regained focus or was paused.
        internal static void SetFocus(bool focus) { isFocused = focus; focusChanged?.Invoke(focus); Engine.Broadcast("OnApplicationFocus", focus); }
        internal static void RaiseLowMemory() { lowMemory?.Invoke(); }
        internal static void RaiseDeepLink(string url) { deepLinkActivated?.Invoke(url); }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }

    [Serializable]
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    /// <summary>The simulated display: its size can be set by a host (Screen.SetResolution).</summary>
    public static class Screen
    {
        static int s_Width = 1920, s_Height = 1080;
        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        public static float dpi { get; set; } = 96f;
        public static Rect safeArea { get { return new Rect(0, 0, s_Width, s_Height); } }
        public static Rect[] cutouts { get { return new Rect[0]; } }
        /// <summary>
        /// The refresh rate is fixed at 60 in this stub, while Unity reports the display's actual
        /// refresh rate.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = s_Width, height = s_Height, refreshRate = 60 }; } }
        /// <summary>
        /// Only the current resolution is listed here, while Unity lists every full-screen
        /// resolution the monitor supports.
        /// </summary>
        public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
        public static bool fullScreen { get; set; }
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.Windowed;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static float brightness { get; set; } = 1f;
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The new size is visible at once and every canvas is refitted in this call, while
            // Unity applies a resolution switch only when the current frame ends; this stub also
            // derives orientation from the shape, so 1080 by 1920 gives Portrait.
            s_Width = width; s_Height = height; fullScreen = fullscreen; orientation = height > width ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeLeft;
            foreach (Canvas c in Engine.FindObjects(typeof(Canvas), true)) c.FitScreen();
        }
        public static void SetResolution(int width, int height, FullScreenMode mode) { SetResolution(width, height, mode != FullScreenMode.Windowed); fullScreenMode = mode; }
        /// <summary>
        /// preferredRefreshRate is ignored in this stub, while Unity uses it when choosing a
        /// full-screen mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) { SetResolution(width, height, fullscreen); }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }
    public enum OperatingSystemFamily { Other = 0, MacOSX = 1, Windows = 2, Linux = 3 }

    public static class SystemInfo
    {
        public const string unsupportedIdentifier = "n/a";
        static string s_Id;
        // A hash of this machine's identity, the same on every run on the same machine.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_Id != null) return s_Id;
                string seed = null;
                foreach (var f in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
                    try { if (File.Exists(f)) { seed = File.ReadAllText(f).Trim(); break; } } catch (Exception) { }
                if (string.IsNullOrEmpty(seed)) seed = Environment.MachineName + "|" + Environment.UserName + "|" + Environment.OSVersion.VersionString;
                using (var sha = SHA1.Create()) s_Id = string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(seed)).Select(b => b.ToString("x2")));
                return s_Id;
            }
        }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription + " " + System.Runtime.InteropServices.RuntimeInformation.OSArchitecture; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
        public static OperatingSystemFamily operatingSystemFamily { get { return OperatingSystem.IsWindows() ? OperatingSystemFamily.Windows : OperatingSystem.IsMacOS() ? OperatingSystemFamily.MacOSX : OperatingSystem.IsLinux() ? OperatingSystemFamily.Linux : OperatingSystemFamily.Other; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); } }
        /// <summary>
        /// Always 0 in this stub, while Unity reports the processor frequency in MHz.
        /// </summary>
        public static int processorFrequency { get { return 0; } }
        /// <summary>
        /// The figure comes from the .NET garbage collector's available memory in MB, which a
        /// process memory limit can set below the installed RAM that Unity reports.
        /// </summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        public static int graphicsMemorySize { get { return 0; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVendor { get { return ""; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static string graphicsDeviceVersion { get { return "NULL 1.0 [1.0]"; } }
        public static Rendering.GraphicsDeviceType graphicsDeviceType { get { return Rendering.GraphicsDeviceType.Null; } }
        public static int graphicsShaderLevel { get { return 0; } }
        public static int maxTextureSize { get { return 16384; } }
        public static bool supportsVibration { get { return false; } }
        public static bool supportsAccelerometer { get { return false; } }
        public static bool supportsGyroscope { get { return false; } }
        public static bool supportsLocationService { get { return false; } }
        public static float batteryLevel { get { return -1f; } }
        public static BatteryStatus batteryStatus { get { return BatteryStatus.Unknown; } }
        /// <summary>
        /// Every format is reported as supported in this stub, while Unity answers according to
        /// what the graphics device can handle.
        /// </summary>
        public static bool SupportsTextureFormat(TextureFormat format) { return true; }
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
    }
    public enum BatteryStatus { Unknown = 0, Charging = 1, Discharging = 2, NotCharging = 3, Full = 4 }

    /// <summary>Player preferences, kept in a file under Application.persistentDataPath and written on Save (and on quit).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static readonly object s_Lock = new object();
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                try
                {
                    if (File.Exists(FilePath))
                    {
                        var j = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(FilePath));
                        foreach (var p in j.Properties())
                        {
                            var o = (Newtonsoft.Json.Linq.JObject)p.Value;
                            string t = (string)o["t"];
                            s_Values[p.Name] = t == "i" ? (object)(int)o["v"] : t == "f" ? (object)(float)o["v"] : (string)o["v"];
                        }
                    }
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not read " + FilePath + ": " + e.Message); }
                Application.quitting += Save;
                return s_Values;
            }
        }
        public static void SetInt(string key, int value) { lock (s_Lock) Values[key] = value; }
        public static void SetFloat(string key, float value) { lock (s_Lock) Values[key] = value; }
        public static void SetString(string key, string value) { lock (s_Lock) Values[key] = value ?? ""; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { lock (s_Lock) return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { lock (s_Lock) return Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { lock (s_Lock) return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { lock (s_Lock) return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (s_Lock) Values.Remove(key); }
        public static void DeleteAll() { lock (s_Lock) Values.Clear(); }
        public static void Save()
        {
            lock (s_Lock)
            {
                var j = new Newtonsoft.Json.Linq.JObject();
                foreach (var kv in Values)
                    j[kv.Key] = new Newtonsoft.Json.Linq.JObject { ["t"] = kv.Value is int ? "i" : kv.Value is float ? "f" : "s", ["v"] = Newtonsoft.Json.Linq.JToken.FromObject(kv.Value) };
                var tmp = FilePath + ".tmp";
                File.WriteAllText(tmp, j.ToString());
                File.Copy(tmp, FilePath, true);
                File.Delete(tmp);
            }
        }
        // For tests: forgets the values in memory so that the next call reads the file again.
        internal static void Reload() { lock (s_Lock) s_Values = null; }
    }
}
