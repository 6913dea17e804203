/*
 * Uses Unity's JNI bridge to clear an Android activity's show-over-lock-screen behavior and to log
 * the window's flag bits. UnityPlayer and CurrentActivity are created on first use and then kept
 * in static fields. Both public actions post their work to the activity's UI thread through
 * runOnUiThread, so they return before that work runs and the window is changed only on that
 * thread. DisableShowInLock chooses between activity methods and window flags by API level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zentenex.Helper
{
    public static class AndroidNativeHelper
    {
        /// <summary>
        /// Created when the class is first used. The '$' names the nested LayoutParams class.
        /// </summary>
        static readonly AndroidJavaClass _layoutParams = new AndroidJavaClass("android/view/WindowManager$LayoutParams");
        static AndroidJavaClass _unityPlayer;
        static AndroidJavaObject _currentActivity;

        public static AndroidJavaClass UnityPlayer => _unityPlayer ?? (_unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"));
        /// <summary>
        /// The activity is read from UnityPlayer.currentActivity the first time and then reused.
        /// </summary>
        public static AndroidJavaObject CurrentActivity => _currentActivity ?? (_currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"));

        private static void RunOnUiThread(Action action)
        {
            // Wraps the delegate in an AndroidJavaRunnable, so the Java side can run it later on
            // the UI thread.
            CurrentActivity.Call("runOnUiThread", new AndroidJavaRunnable(action.Invoke));
        }
        public static int GetApiLevel()
        {
            // The using block releases the Java class reference once SDK_INT has been read.
            using (AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION"))
            {
                return version.GetStatic<int>("SDK_INT");
            }
        }


        public static void DisableShowInLock(bool printFlags)
        {
            // A local copy for the lambda to capture.
            var layoutParams = _layoutParams;

            RunOnUiThread(() =>
            {
                var currentActivity = CurrentActivity;

                using (AndroidJavaObject window = currentActivity.Call<AndroidJavaObject>("getWindow"))
                {
                    var apiLevel = GetApiLevel();
                    // From API 27 on, the activity methods are used. At 26 and below, the window
                    // flags are cleared. Example: API 26 takes the flag branch, and since 26 is
                    // not below 26, the keyguard flag below is left alone.
                    if (apiLevel > 26)
                    {
                        currentActivity.Call("setShowWhenLocked", false);
                        currentActivity.Call("setTurnScreenOn", false);
                    }
                    else
                    {
                        window.Call("clearFlags", layoutParams.GetStatic<int>("FLAG_SHOW_WHEN_LOCKED"));
                        window.Call("clearFlags", layoutParams.GetStatic<int>("FLAG_TURN_SCREEN_ON"));
                    }

                    // Cleared only below API 26. Example: API 25 clears the keyguard flag as well
                    // as the two flags above.
                    if (apiLevel < 26)
                        window.Call("clearFlags", layoutParams.GetStatic<int>("FLAG_DISMISS_KEYGUARD"));
                    // Cleared at every API level.
                    window.Call("clearFlags", layoutParams.GetStatic<int>("FLAG_ALLOW_LOCK_WHILE_SCREEN_ON")); ;

                    if (printFlags)
                        InternalPrintActivityFlags(window);
                }
            });
        }



        public static void PrintActivityFlags()
        {
            RunOnUiThread(() =>
            {
                var currentActivity = CurrentActivity;
                using (AndroidJavaObject window = currentActivity.Call<AndroidJavaObject>("getWindow"))
                {
                    InternalPrintActivityFlags(window);
                }
            });
        }
        
        private static void InternalPrintActivityFlags(AndroidJavaObject window)
        {
            using (AndroidJavaObject layoutParams = window.Call<AndroidJavaObject>("getAttributes"))
            {
                var flags = layoutParams.Get<int>("flags");
                var list = new List<string>();
                // Checks bits 0 to 29 only. Each set bit is logged by its value, not its index, so
                // flags 0x81 prints "1,128".
                for (int i = 0; i < 30; i++)
                {
                    var val = (1 << i) & flags;
                    if (val != 0)
                    {
                        list.Add(val.ToString()); 
                    }
                }
                Debug.Log("WindowFlags: " + string.Join(",",list.ToArray()));
            }
        }
    }
}
