/*
 * Static helpers for device identity and platform facts. The static constructor hooks Load and
 * Save into ClientOnlySaver's events, so GuidDebugLine is kept in the client store. Events raised
 * before DeviceInfo is first used do not reach it. The constructor also starts an asynchronous
 * advertising-ID request. Guid returns GuidDebugLine when it is set, and otherwise a string joined
 * from several SystemInfo values. Other members map screen size to a quality suffix and the
 * platform to an OS name, and read the Android SDK level.
 */
using System;
using UnityEngine;
using UnityEngine.iOS;

namespace Zentenex.Helper
{
    public static class DeviceInfo
    {
        private const string QUALITY_1x = "x1";
        private const string QUALITY_07x = "x0_7";
        private const string QUALITY_05x = "x0_5";
        private const string QUALITY_03x = "x0_3";

        private static string _idfa = null;

        static DeviceInfo()
        {
            ClientOnlySaver.OnLoadClientData += Load;
            ClientOnlySaver.OnSaveClientData += Save;


            Application.RequestAdvertisingIdentifierAsync((advertisingId, trackingEnabled, errorMsg) =>
            {
                // Keeps the ID only when it differs from Guid.Empty's string form, tracking is
                // allowed and there is no error message, so Idfa stays empty in every other case.
                if (advertisingId != System.Guid.Empty.ToString() && trackingEnabled && string.IsNullOrEmpty(errorMsg))
                {
                    _idfa = advertisingId;
                }

                if (!string.IsNullOrEmpty(errorMsg))
                    SyrinoLogger.LogError(errorMsg);
            });
        }

        public static string GuidDebugLine { get; set; }

        private static void Save(ISmartHashtable obj)
        {
            obj.SetString("GuidDebugLine",GuidDebugLine);
        }
        private static void Load(ISmartHashtable obj)
        {
           GuidDebugLine = obj.GetString("GuidDebugLine", string.Empty);
        }
        
        /// <summary>
        /// A non-empty GuidDebugLine takes over the identity. Otherwise the device type enum adds
        /// its name and the vendor ID adds its digits to the joined string.
        /// </summary>
        public static string Guid
        {
            get
            {
                if (!string.IsNullOrEmpty(GuidDebugLine))
                    return GuidDebugLine;

                var guid = SystemInfo.deviceUniqueIdentifier +
                           SystemInfo.deviceModel +
                           SystemInfo.deviceName +
                           SystemInfo.deviceType +
                           SystemInfo.graphicsDeviceVersion +
                           SystemInfo.graphicsDeviceVendorID;
                return guid;
            }
        }

        public static string Idfa
        {
            get
            {
                if (!string.IsNullOrEmpty(_idfa))
                    return _idfa;

                return string.Empty;
            }
        }


        public static string GetQuality()
        {
            // Uses the shorter screen side. Example: 1080×1920 gives 1080, which is above 720, so
            // "x1". 720×1280 gives 720, which is not above 720, so "x0_5". 480 or less gives
            // "x0_3".
            var minSize = Math.Min(Screen.width, Screen.height);

            if (minSize > 720)
                return QUALITY_1x;
            if (minSize > 480)
                return QUALITY_05x;

            return QUALITY_03x;
        }

        public static string GetOS()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return "android";
                case RuntimePlatform.IPhonePlayer:
                    return "ios";
                case RuntimePlatform.WindowsEditor:
                    return "pc";
                default:
                    // Any platform not listed, including editors other than the Windows one, gets
                    // an empty string.
                    return string.Empty;
            }
        }

        internal static bool DebugSave(ISmartHashtable smartHashtable)
        {
            // True when the GuidDebugLine in memory differs from the value in the store, where a
            // missing value counts as empty.
            return GuidDebugLine != smartHashtable.GetString("GuidDebugLine", string.Empty);
        }

        public static string GetVersionOS()
        {
            // Reads the Android SDK level through the Java Build.VERSION class.
            using (var version = new AndroidJavaClass("android.os.Build$VERSION"))
            {
                int sdkInt = version.GetStatic<int>("SDK_INT");
                return sdkInt.ToString();
            }
        }
    }
}
