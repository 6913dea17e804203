/*
 * Drives a loading screen. Static progress state is advanced by states and steps from any code,
 * and the last awakened instance mirrors it on a slider and two texts. SetNewState opens a span of
 * a given length split into count steps, and NextStep fills that span from a cumulative step
 * value. Update waits for every ILoaderWaiter found at Start to finish, then loads the scene named
 * by SetStartSceneName asynchronously and feeds its progress into a final span.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;
using UnityEngine.UI;
using System;

namespace Zentenex.Helper
{
    public class Reloader : MonoBehaviour
    {
        private static Reloader _inst;
        public static bool isMainLoadComplite { get; private set; }
        private Func<bool> _UnloadCondition;
        public Slider ProgressSlider;
        public Text StateText;
        public Text SubStateText;

        AsyncOperation _sceneLoadOperation;

        private static float currentProgress;
        /// <summary>
        /// Sum of all span lengths opened so far; the next span starts here.
        /// </summary>
        private static float prevLength;
        private static float currentSteapLength;

        private static string currentStateName;
        private static string currentSubStateName;
        static Func<string, string> _stateNameFunc;

        static string SceneName = "build";

        public static void SetStartSceneName(string name)
        {
            SceneName = name;
        }

        public void Awake()
        {
            _inst = this;

            if (!Debug.isDebugBuild)
            {
                SubStateText.gameObject.SetActive(false);
            }
        }

        public static void SetStateLocalize(Func<string, string> stateName)
        {
            _stateNameFunc = stateName;
        }

        public void SetProgresLength(float length)
        {
            ProgressSlider.maxValue = length;
        }

        /// <summary>
        /// Progress snaps to the end of the previous span even if its steps were not all reported.
        /// With prevLength 0, length 1 and count 4, each step is 0.25. A count of 0 keeps the old
        /// step length.
        /// </summary>
        public static void SetNewState(string state, int count, float length)
        {
            Debug.LogFormat("SetNewState:: State: {0}, prevLenght: {1}", state, prevLength);
            _curSatate = state;
            if (_stateNameFunc != null)
            currentStateName = _stateNameFunc(state);
            currentProgress = prevLength;

            prevLength += length;
            if (count != 0)
            {
                currentSteapLength = length / count;
            }

            UpdateSubState(string.Empty);
            if (_inst != null)
            {
                _inst.Apply();
            }
        }

        public static void UpdateSubState(string name)
        {
            // The reset runs before the build check, so a new span counts from step 0 in every
            // build.
            _oldStep = 0;

            if (!Debug.isDebugBuild)
            {
                return;
            }

            currentSubStateName = name;
            if (_inst != null)
            {
                _inst.Apply();
            }
        }

        static float _oldStep = 0;
        static string _curSatate;
        /// <summary>
        /// value is cumulative within the span: after NextStep(2), a call with 3 adds one step, and
        /// lower values are ignored.
        /// </summary>
        public static void NextStep(float value)
        {
            if (_oldStep > value)
            {
                return;
            }

            currentProgress += (value - _oldStep) * currentSteapLength;
            _oldStep = value;
            if (_inst != null)
            {
                _inst.Apply();
            }
        }

        public void Apply()
        {
            if (this.StateText != null)
            {
                StateText.text = currentStateName;

                if (Debug.isDebugBuild)
                {
                    SubStateText.text = currentSubStateName;
                }
            }
            ProgressSlider.value = currentProgress;
        }

        private void Start()
        {
            var loaderScripts = FindObjectsOfType<MonoBehaviour>().OfType<ILoaderWaiter>().ToArray();
            // All is true for an empty set, so with no waiters the scene load starts on the first
            // Update.
            _UnloadCondition = () => loaderScripts.All(el => el.IsDone());
        }

        public void Update()
        {
            if (_UnloadCondition != null)
            {
                if (_UnloadCondition() || _curSatate == "LOADING_PAGE_REQUEST_TO_SERVER")
                {
                    isMainLoadComplite = true;
                    // The final span has one step of length 0.2, and the load progress is scaled
                    // into it.
                    SetNewState("LOADING_PAGE_FINAL", 1, 0.2f);
                    _sceneLoadOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(SceneName);
                    _UnloadCondition = null;
                }
            }
            else if (_sceneLoadOperation != null)
            {
                NextStep(_sceneLoadOperation.progress);
            }
        }
    }
}
