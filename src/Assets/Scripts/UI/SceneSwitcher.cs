/*
 * Singleton that switches between the Lobby and Table scenes. Switch records the target and starts
 * the SwitchTask coroutine. While a switch is running, a new request is parked in a retry task
 * that waits until IsSceneSwitching clears. The coroutine loads the scene with activation held
 * back and waits for both the load and the matching shared UI scene. It raises SceneSoonSwitched,
 * then activates the scene and waits for it to finish. Finally it resets the in-scene timer,
 * clears the switching flag, raises SceneSwitched and shows the shared UI scene.
 */
using System;
using System.Collections;
using Assets.Scripts.UI.UIScenes;
using Extensions.Tasks;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using UnityEngine;
using UnityEngine.SceneManagement;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

namespace Assets.Scripts.UI
{
    public class SceneSwitcher : InstanceBase<SceneSwitcher>
    {
        public enum Scene
        {
            Lobby,
            Table,
        }

        public Scene CurrentScene { get; private set; }
        public bool IsSceneSwitching { get; private set; }
        /// <summary>
        /// Seconds of unscaled time since the last completed scene activation, or since Init.
        /// </summary>
        public float UnscaledTimeInScene { get { return Time.unscaledTime - _timeLastChangeScene; } }

        public event Action<Scene> SceneSwitched;
        public event Action<Scene> SceneSoonSwitched;

        private float _timeLastChangeScene;
        /// <summary>
        /// Parked request, created once and reused, that re-calls Switch when no switch is running.
        /// </summary>
        private TaskWithArgs<Scene> _tryChangeSceneNext;
        private TaskCoroutineArgs<Scene> _switchSceneTask;

        public override void Init()
        {
            base.Init();
            _timeLastChangeScene = Time.unscaledTime;
            Switch(Scene.Lobby);
        }

        public void Switch(Scene scene)
        {
            // Any parked request is stopped first so only the latest one survives; a request for
            // the current scene therefore just cancels a pending one.
            if (_tryChangeSceneNext != null && _tryChangeSceneNext.IsCallRun)
            {
                _tryChangeSceneNext.Stop();
            }

            if (scene == CurrentScene)
            {
                return;
            }

            if (IsSceneSwitching)
            {
                // The task gets Switch and a condition that becomes true once the running switch
                // ends; only the newest scene argument is kept.
                _tryChangeSceneNext = _tryChangeSceneNext ?? new TaskWithArgs<Scene>(Switch, () => !IsSceneSwitching);
                _tryChangeSceneNext.SetArgs(scene).Start();
                return;
            }

            // CurrentScene changes before loading starts, so IsCurrentScene already reports the
            // target while the load is still running.
            CurrentScene = scene;

            _switchSceneTask = _switchSceneTask ?? new TaskCoroutineArgs<Scene>(SwitchTask);
            _switchSceneTask.SetInvokeArg(scene).Start();
        }

        private IEnumerator SwitchTask(Scene scene)
        {
            IsSceneSwitching = true;
            var completeTableUI = false;
            UIScene uiScene;
            AsyncOperation task;
            switch (scene)
            {
                case Scene.Lobby:
                    uiScene = SharedUISceneHelper.WaitLoadingComplete("SharedLobbyUI", () => { completeTableUI = true;});
                    task = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Lobby");
                    break;

                case Scene.Table:
                    uiScene = SharedUISceneHelper.WaitLoadingComplete("GameTableUI", () => { completeTableUI = true;});
                    task = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("GameTable");
                    // The additive ServerInput load is not awaited or tracked by this coroutine.
                    UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("ServerInput", LoadSceneMode.Additive);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("scene", scene, null);
            }

            // Unity holds progress at 0.9 while activation is disabled, so the 0.85 threshold can
            // be reached without activating the scene.
            task.allowSceneActivation = false;
            while (task.progress < 0.85f)
            {
                yield return null;
            }

            // Set by the callback passed to WaitLoadingComplete for the matching shared UI scene.
            while (!completeTableUI)
            {
                yield return null;
            }
            yield return null;

            // Listeners run while the new scene is fully loaded but not yet active.
            if (SceneSoonSwitched != null)
            {
                SceneSoonSwitched(scene);
            }
            task.allowSceneActivation = true;

            while (!task.isDone)
            {
                yield return null;
            }
            _timeLastChangeScene = Time.unscaledTime;

            yield return null;

            IsSceneSwitching = false;

            // Copying the delegate to a local keeps the null check and the call on the same value.
            var tempEvent = SceneSwitched;
            if (tempEvent != null)
            {
                tempEvent(scene);
            }

            SharedUISceneHelper.SwithTo(uiScene.Id, null);
        }

        /// <summary>
        /// Static helper that returns false before the singleton exists instead of touching
        /// Instance.
        /// </summary>
        public static bool IsCurrentScene(Scene scene)
        {
            if (!IsInitialized)
            {
                return false;
            }
            return Instance.CurrentScene == scene;
        }
    }
}
