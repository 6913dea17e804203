using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.UI.UIScenes
{
    /// <summary>
    /// Loads the shared UI scenes additively, once each, and keeps only the one switched to
    /// active; a scene that finishes loading stays inactive until it is switched to.
    /// </summary>
    public static class SharedUISceneHelper
    {
        private static readonly Dictionary<string, UIScene> Scenes = new Dictionary<string, UIScene>();
        private static readonly Dictionary<string, Action> LoadingCallbacks = new Dictionary<string, Action>();
        private static string _activeId;

        /// <summary>
        /// Null for a scene that was never requested.
        /// </summary>
        public static UIScene Get(string id)
        {
            return Scenes.TryGetValue(id, out var scene) ? scene : null;
        }

        /// <summary>
        /// Starts loading the scene unless it is loaded or loading; onComplete runs once its root
        /// has registered, at once when it already has.
        /// </summary>
        public static UIScene WaitLoadingComplete(string id, Action onComplete)
        {
            var scene = GetOrAdd(id);
            if (scene.Instance != null)
            {
                onComplete?.Invoke();
                return scene;
            }

            LoadingCallbacks.TryGetValue(id, out var callbacks);
            LoadingCallbacks[id] = callbacks + onComplete;

            if (!scene.IsLoading)
            {
                scene.IsLoading = true;
                SceneManager.LoadSceneAsync(id, LoadSceneMode.Additive);
            }

            return scene;
        }

        /// <summary>
        /// Activates the scene with this id and deactivates the others; onComplete runs after.
        /// </summary>
        public static void SwithTo(string id, Action onComplete = null)
        {
            _activeId = id;
            foreach (var scene in Scenes.Values)
            {
                if (scene.Id != id && scene.Instance != null)
                    scene.Instance.SetActive(false);
            }

            var target = Get(id);
            if (target != null && target.Instance != null)
                target.Instance.SetActive(true);

            onComplete?.Invoke();
        }

        internal static void Register(string id, SharedUIScene instance)
        {
            var scene = GetOrAdd(id);
            scene.Instance = instance;
            scene.IsLoading = false;
            instance.SetActive(id == _activeId);

            if (LoadingCallbacks.TryGetValue(id, out var callbacks))
            {
                LoadingCallbacks.Remove(id);
                callbacks?.Invoke();
            }
        }

        internal static void Unregister(SharedUIScene instance)
        {
            foreach (var scene in Scenes.Values)
            {
                if (ReferenceEquals(scene.Instance, instance))
                    scene.Instance = null;
            }
        }

        private static UIScene GetOrAdd(string id)
        {
            if (!Scenes.TryGetValue(id, out var scene))
                Scenes[id] = scene = new UIScene(id);
            return scene;
        }
    }
}
