#if UNITY_ANDROID
using UnityEngine;
#endif

namespace Assets.Scripts.Permissions {
#if UNITY_ANDROID
    using AndroidJavaObject = UnityEngine.AndroidJavaObject;
#endif
    internal class PermissionHelper {
        public static class Permission {
            public static string INTERNET = "android.permission.INTERNET";
            public static string CAMERA = "android.permission.CAMERA";
            public static string WRITE_EXTERNAL_STORAGE = "android.permission.WRITE_EXTERNAL_STORAGE";
            public static string READ_EXTERNAL_STORAGE = "android.permission.READ_EXTERNAL_STORAGE";
        }
#if UNITY_ANDROID
        private static AndroidJavaObject _permissionHelper = null;

        private static string ACTIVITY_NAME = "com.unity3d.player.UnityPlayer";
        private static string CONTEXT = "currentActivity";
        private static string PERMISSION_HELPER_CLASS = "com.zentenex.permissionhelper.PermissionHelper";

        private static void InitIfNeeded() {
            if (_permissionHelper == null) {
                var activityClass = new AndroidJavaClass(ACTIVITY_NAME);
                AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>(CONTEXT);
                _permissionHelper = new AndroidJavaObject(PERMISSION_HELPER_CLASS, activity);
            }
        }

        public static void RequestPermission(string permission) {
            InitIfNeeded();
            _permissionHelper.Call("RequestPermission", permission);
        }

        public static bool ShouldShowRequestPermissionRationale(string permission) {
            InitIfNeeded();
            return _permissionHelper.Call<bool>("ShouldShowRequestPermissionRationale", permission);
        }

        public static bool IsPermissionGranted(string permission) {
            InitIfNeeded();
            return _permissionHelper.Call<bool>("CheckForPermission", permission);
        }
#else
        // Other platforms ask for no permissions at run time: each one counts as granted.
        public static void RequestPermission(string permission) {
        }

        public static bool ShouldShowRequestPermissionRationale(string permission) {
            return false;
        }

        public static bool IsPermissionGranted(string permission) {
            return true;
        }
#endif
    }
}
