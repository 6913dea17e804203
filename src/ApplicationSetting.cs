/*
 * Applies inspector-set frame pacing, screen sleep and background-run options once when the
 * component awakes, and exposes the application version through a static property.
 */
using System.Collections;
using Extensions.Tasks;
using Extensions.Tasks.Manager;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;

public class ApplicationSetting : MonoBehaviour
{
    public enum SyncType
    {
        NoVSync = 0,
        EveryVBlank = 1,
        EverySecondVBlank = 2
    }

    public SyncType Sync;
    public bool UseFpsLimit;

    [Range(24, 120)]
    public int FpsLimit = 30;
    public bool CanSleepMode;
    public bool RunInBackground;

    public static string Version { get; private set; }

    private void Awake()
    {
        Version = Application.version;

        TaskManager.Execute(() => new TaskCoroutine(AddBuildNumber).Start());
        Handheld.ClearShaderCache();
        // With vsync off, the frame-rate target is FpsLimit (24 to 120), or 0 when the limit is
        // off; otherwise the enum value, 1 or 2, becomes the number of vertical blanks per frame.
        if (Sync == SyncType.NoVSync)
        {
            Application.targetFrameRate = UseFpsLimit ? FpsLimit : 0;
        }
        else
        {
            QualitySettings.vSyncCount = (int)Sync;
        }
        if (!CanSleepMode)
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        Application.runInBackground = RunInBackground;
    }

    private static IEnumerator AddBuildNumber()
    {
        yield break;
    }
}
