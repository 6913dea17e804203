// Stand-in for UnityEngine (Unity engine): device services (Android Java bridge, Handheld, on-screen keyboard, iOS Device), Analytics, Assertions and SocialPlatforms; none reaches a real device or service.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    /// <summary>No Java VM is here: calls reach nothing and give the type's default value (null for objects).</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        internal AndroidJavaObject() { }
        protected string className { get; }
        public void Call(string methodName, params object[] args) { }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
        public void CallStatic(string methodName, params object[] args) { }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
        public FieldType Get<FieldType>(string fieldName) { return default(FieldType); }
        public void Set<FieldType>(string fieldName, FieldType val) { }
        public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }
        public void SetStatic<FieldType>(string fieldName, FieldType val) { }
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public IntPtr GetRawClass() { return IntPtr.Zero; }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
    public class AndroidJavaProxy
    {
        public readonly AndroidJavaClass javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = new AndroidJavaClass(javaInterface); }
        public AndroidJavaProxy(AndroidJavaClass javaInterface) { this.javaInterface = javaInterface; }
        public virtual AndroidJavaObject Invoke(string methodName, object[] args) { return null; }
    }

    public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
    public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }
    public static class Handheld
    {
        public static bool use32BitDisplayBuffer { get; set; } = true;
        /// <summary>No vibration motor here: nothing happens.</summary>
        public static void Vibrate() { }
        public static void ClearShaderCache() { }
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
        public static int GetActivityIndicatorStyle() { return -1; }
        public static bool PlayFullScreenMovie(string path) { return false; }
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode = FullScreenMovieControlMode.Full, FullScreenMovieScalingMode scalingMode = FullScreenMovieScalingMode.AspectFit) { return false; }
    }

    public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7, NintendoNetworkAccount = 8, Social = 9, Search = 10, DecimalPad = 11, OneTimeCode = 12 }

    /// <summary>The on-screen keyboard; here no keyboard appears: an opened one stays visible (and editable through text) until done or closed.</summary>
    public sealed class TouchScreenKeyboard
    {
        public enum Status { Visible = 0, Done = 1, Canceled = 2, LostFocus = 3 }
        static TouchScreenKeyboard s_Current;
        TouchScreenKeyboard(string text, TouchScreenKeyboardType type, bool secure, bool multiline, string placeholder, int characterLimit) { m_Text = text ?? ""; this.type = type; this.secure = secure; this.multiline = multiline; this.placeholder = placeholder; this.characterLimit = characterLimit; status = Status.Visible; }
        public static bool isSupported { get { return Application.isMobilePlatform; } }
        public static bool isInPlaceEditingAllowed { get { return false; } }
        public static bool hideInput { get; set; }
        /// <summary>
        /// While a keyboard is active this reports a fixed rectangle of full width and 40% of the
        /// screen height; Unity reports the area the real keyboard covers.
        /// </summary>
        public static Rect area { get { return s_Current != null && s_Current.active ? new Rect(0, 0, Screen.width, Screen.height * 0.4f) : new Rect(); } }
        public static bool visible { get { return s_Current != null && s_Current.active; } }
        public static TouchScreenKeyboard Open(string text) { return Open(text, TouchScreenKeyboardType.Default, true, false, false, false, "", 0); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) { return Open(text, keyboardType, true, false, false, false, "", 0); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection) { return Open(text, keyboardType, autocorrection, false, false, false, "", 0); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline) { return Open(text, keyboardType, autocorrection, multiline, false, false, "", 0); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure) { return Open(text, keyboardType, autocorrection, multiline, secure, false, "", 0); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert) { return Open(text, keyboardType, autocorrection, multiline, secure, alert, "", 0); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder) { return Open(text, keyboardType, autocorrection, multiline, secure, alert, textPlaceholder, 0); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder, int characterLimit)
        {
            if (s_Current != null && s_Current.status == Status.Visible) s_Current.status = Status.LostFocus;
            return s_Current = new TouchScreenKeyboard(text, keyboardType, secure, multiline, textPlaceholder, characterLimit);
        }
        string m_Text;
        public string text { get { return m_Text; } set { m_Text = value ?? ""; if (characterLimit > 0 && m_Text.Length > characterLimit) m_Text = m_Text.Substring(0, characterLimit); } }
        public bool active { get { return status == Status.Visible; } set { if (!value && status == Status.Visible) status = Status.LostFocus; else if (value) { status = Status.Visible; s_Current = this; } } }
        public Status status { get; private set; }
        [Obsolete] public bool done { get { return status == Status.Done; } }
        [Obsolete] public bool wasCanceled { get { return status == Status.Canceled; } }
        public int characterLimit { get; set; }
        public bool canGetSelection { get { return true; } }
        public bool canSetSelection { get { return true; } }
        public RangeInt selection { get; set; }
        public TouchScreenKeyboardType type { get; }
        public int targetDisplay { get; set; }
        readonly bool secure, multiline; readonly string placeholder;
        /// <summary>Stand-in only: finishes the keyboard as the user's Done (or Cancel) key would.</summary>
        public void Finish(bool canceled) { status = canceled ? Status.Canceled : Status.Done; }
    }
    public struct RangeInt { public int start; public int length; public RangeInt(int start, int length) { this.start = start; this.length = length; } public int end { get { return start + length; } } }
}

namespace UnityEngine.iOS
{
    public enum DeviceGeneration { Unknown = 0, iPhone = 1, iPad1Gen = 7, iPhoneUnknown = 10001, iPadUnknown = 10002, iPodTouchUnknown = 10003 }
    /// <summary>The iOS device; this machine is none, so it reports an unknown generation and no advertising identifier.</summary>
    public static class Device
    {
        public static DeviceGeneration generation { get { return DeviceGeneration.Unknown; } }
        /// <summary>
        /// This gives the host machine's OS version, where on a device Unity gives the iOS version.
        /// </summary>
        public static string systemVersion { get { return Environment.OSVersion.Version.ToString(); } }
        public static string vendorIdentifier { get { return SystemInfo.deviceUniqueIdentifier; } }
        public static string advertisingIdentifier { get { return null; } }
        public static bool advertisingTrackingEnabled { get { return false; } }
        public static bool lowPowerModeEnabled { get { return false; } }
        public static void SetNoBackupFlag(string path) { }
        public static void ResetNoBackupFlag(string path) { }
        public static bool RequestStoreReview() { return false; }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok = 0, NotInitialized = 1, AnalyticsDisabled = 2, TooManyItems = 3, SizeLimitReached = 4, TooManyRequests = 5, InvalidData = 6, UnsupportedPlatform = 7 }
    public enum Gender { Male = 0, Female = 1, Unknown = 2 }

    /// <summary>No analytics service is here: events are checked as Unity checks them, then dropped.</summary>
    public static class Analytics
    {
        public static bool enabled { get; set; } = true;
        public static bool limitUserTracking { get; set; }
        public static bool deviceStatsEnabled { get; set; } = true;
        public static bool initializeOnStartup { get; set; } = true;
        public static AnalyticsResult CustomEvent(string customEventName)
        {
            if (string.IsNullOrEmpty(customEventName)) throw new ArgumentException("Cannot set custom event name to an empty or null string");
            return enabled ? AnalyticsResult.Ok : AnalyticsResult.AnalyticsDisabled;
        }
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName)) throw new ArgumentException("Cannot set custom event name to an empty or null string");
            if (eventData != null && eventData.Count > 10) return AnalyticsResult.TooManyItems;
            return enabled ? AnalyticsResult.Ok : AnalyticsResult.AnalyticsDisabled;
        }
        public static AnalyticsResult CustomEvent(string customEventName, Vector3 position) { return CustomEvent(customEventName); }
        public static AnalyticsResult Transaction(string productId, decimal amount, string currency) { return enabled ? AnalyticsResult.Ok : AnalyticsResult.AnalyticsDisabled; }
        public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature) { return Transaction(productId, amount, currency); }
        public static AnalyticsResult SetUserId(string userId) { return AnalyticsResult.Ok; }
        public static AnalyticsResult SetUserGender(Gender gender) { return AnalyticsResult.Ok; }
        public static AnalyticsResult SetUserBirthYear(int birthYear) { return AnalyticsResult.Ok; }
        public static AnalyticsResult FlushEvents() { return AnalyticsResult.Ok; }
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        readonly string m_UserMessage;
        public AssertionException(string message, string userMessage) : base(message) { m_UserMessage = userMessage; }
        public override string Message { get { return m_UserMessage == null ? base.Message : base.Message + "\n" + m_UserMessage; } }
    }
    /// <summary>Unity's assertions: a failure is logged as an assertion, or thrown when raiseExceptions is set.</summary>
    public static class Assert
    {
        public static bool raiseExceptions = true;
        static void Fail(string assertion, string message)
        {
            if (raiseExceptions) throw new AssertionException(assertion, message);
            Debug.LogAssertion(assertion + (message == null ? "" : "\n" + message));
        }
        /// <summary>
        /// Unity marks these methods conditional on UNITY_ASSERTIONS, so calls drop out of builds
        /// without it; here every check always runs.
        /// </summary>
        public static void IsTrue(bool condition) { IsTrue(condition, null); }
        public static void IsTrue(bool condition, string message) { if (!condition) Fail("Value was False", message); }
        public static void IsFalse(bool condition) { IsFalse(condition, null); }
        public static void IsFalse(bool condition, string message) { if (condition) Fail("Value was True", message); }
        public static void IsNull<T>(T value) where T : class { IsNull(value, null); }
        public static void IsNull<T>(T value, string message) where T : class { if (value is Object o ? o != null : value != null) Fail("Value was not Null", message); }
        public static void IsNotNull<T>(T value) where T : class { IsNotNull(value, null); }
        public static void IsNotNull<T>(T value, string message) where T : class { if (value is Object o ? o == null : value == null) Fail("Value was Null", message); }
        public static void AreEqual<T>(T expected, T actual) { AreEqual(expected, actual, null); }
        public static void AreEqual<T>(T expected, T actual, string message) { if (!EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are not equal.\nExpected: " + expected + " == " + actual, message); }
        public static void AreNotEqual<T>(T expected, T actual) { AreNotEqual(expected, actual, null); }
        public static void AreNotEqual<T>(T expected, T actual, string message) { if (EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are equal.\nExpected: " + expected + " != " + actual, message); }
        public static void AreApproximatelyEqual(float expected, float actual) { AreApproximatelyEqual(expected, actual, 0.00001f, null); }
        public static void AreApproximatelyEqual(float expected, float actual, float tolerance) { AreApproximatelyEqual(expected, actual, tolerance, null); }
        public static void AreApproximatelyEqual(float expected, float actual, float tolerance, string message) { if (Math.Abs(actual - expected) > tolerance) Fail("Values are not close enough.\nExpected: " + expected + " == " + actual, message); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public enum UserState { Online = 0, OnlineAndAway = 1, OnlineAndBusy = 2, Offline = 3, Playing = 4 }
    public enum UserScope { Global = 0, FriendsOnly = 1 }
    public enum TimeScope { Today = 0, Week = 1, AllTime = 2 }

    public struct Range { public int from; public int count; public Range(int fromValue, int valueCount) { from = fromValue; count = valueCount; } }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
        UserState state { get; }
        Texture2D image { get; }
    }
    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
        void LoadFriends(Action<bool> callback);
        IUserProfile[] friends { get; }
        bool authenticated { get; }
        bool underage { get; }
    }
    public interface IAchievement
    {
        void ReportProgress(Action<bool> callback);
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
        bool hidden { get; }
        DateTime lastReportedDate { get; }
    }
    public interface IAchievementDescription
    {
        string id { get; set; }
        string title { get; }
        Texture2D image { get; }
        string achievedDescription { get; }
        string unachievedDescription { get; }
        bool hidden { get; }
        int points { get; }
    }
    public interface IScore
    {
        void ReportScore(Action<bool> callback);
        string leaderboardID { get; set; }
        long value { get; set; }
        DateTime date { get; }
        string formattedValue { get; }
        string userID { get; }
        int rank { get; }
    }
    public interface ILeaderboard
    {
        void SetUserFilter(string[] userIDs);
        void LoadScores(Action<bool> callback);
        bool loading { get; }
        string id { get; set; }
        UserScope userScope { get; set; }
        Range range { get; set; }
        TimeScope timeScope { get; set; }
        IScore localUserScore { get; }
        uint maxRange { get; }
        IScore[] scores { get; }
        string title { get; }
    }
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        IAchievement CreateAchievement();
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadScores(string leaderboardID, Action<IScore[]> callback);
        ILeaderboard CreateLeaderboard();
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
        void Authenticate(ILocalUser user, Action<bool> callback);
        void Authenticate(ILocalUser user, Action<bool, string> callback);
        void LoadFriends(ILocalUser user, Action<bool> callback);
        void LoadScores(ILeaderboard board, Action<bool> callback);
        bool GetLoading(ILeaderboard board);
    }
}
