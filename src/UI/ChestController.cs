/*
 * Drives a 3D chest scene. Spawn shows a chest prefab by id, OpenChest plays the opening and then
 * fragment animations, and SetActive turns the scene's animator, background particles, camera and
 * light on or off. Chest objects are kept in _pool by id and loaded from ResourcesSystem only when
 * the entry is missing or destroyed. State is held in the Animator's "show" trigger and "open"
 * bool and in _chest and _lastId, so HideChest resets them before another chest is shown.
 */
using Extensions.Tasks;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.ResourcesSystem;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UI {
    public class ChestController : InstanceBase<ChestController> {
        [SerializeField] private Animator _animator = null;
        [SerializeField] private ParticleSystem _bg = null;


#pragma warning disable 0649
        [SerializeField]
        [HideInInspector]
        private GameObject _chest;

        [SerializeField]
        [HideInInspector]
        private string _lastId;

        [SerializeField]
        [HideInInspector]
        private UnityAction _onUnlockCallback;

        [SerializeField]
        [HideInInspector]
        private UnityAction _onOpenCompleteCallback;
#pragma warning restore 0649

        private readonly Dictionary<string, GameObject> _pool = new Dictionary<string, GameObject>();

        [System.NonSerialized]
        private ParticleSystemRenderer _bgRenderer;

        /// <summary>
        /// Full-path hashes of Animator states; CanOpenFragment compares them against fullPathHash.
        /// </summary>
        private readonly int _openFragmentHash = Animator.StringToHash("base.open_fragment");

        private readonly int _openIdleHash = Animator.StringToHash("base.open_idle");

        [SerializeField]
        private Camera _camera;

        [SerializeField]
        private Light _light;

        public void SetCallbacks(UnityAction onUnlockCallback, UnityAction onOpenCompleteCallback) {
            _onUnlockCallback = onUnlockCallback;
            _onOpenCompleteCallback = onOpenCompleteCallback;
        }

        public void Spawn(string chestId) {
            SetVisible(true);
            // Computed before _lastId is overwritten, because HideChest pools the old chest under
            // the previous id.
            bool chestChange = _lastId != chestId;
            if (_chest != null) {
                HideChest(chestChange);
            }
            _lastId = chestId;

            // With the same id, the hidden chest is kept and shown again after a 0.5 second
            // TimerTask. With a new id, or with no chest yet, it is shown at once.
            if (!chestChange && _chest != null) {
                new TimerTask(0.5f, ShowChest).Start();
            } else {
                ShowChest();
            }
        }

        private void ShowChest() {
            // Reuses the pooled object for _lastId if it still exists; otherwise instantiates the
            // prefab from the "chests_3d" category under this transform.
            if (_chest == null || _chest.Equals(null)) {
                if (_pool.ContainsKey(_lastId) && !IsNull(_pool[_lastId])) {
                    _chest = _pool[_lastId];
                } else {
                    var prefab = ResourcesSystem.GetPrefab(new ElementCategory("chests_3d", _lastId));
                    _chest = Instantiate(prefab, transform, false);
                }
            }

            // The current chest is named "keys"; HideChest renames a chest it releases to "pool".
            _chest.name = "keys";
            _animator.enabled = true;
            // Rebind resets the Animator to its default state, so "show" starts from the beginning
            // even after an earlier open.
            _animator.Rebind();
            _animator.SetTrigger("show");
        }

        private bool IsNull(GameObject go) {
            return go == null || go.Equals(null);
        }

        /// <summary>
        /// A timer of zero or less opens at once; otherwise OpenChest runs after that many seconds
        /// through a TimerTask.
        /// </summary>
        public void OpenChest(float timer) {
            if (timer <= 0) {
                OpenChest();
            } else {
                new TimerTask(timer, OpenChest).Start();
            }
        }

        /// <summary>
        /// The first call sets the "open" bool. Any later call, while the bool stays set, starts
        /// the fragment task instead, which is created once with OpenFragment and CanOpenFragment
        /// and restarted on each call.
        /// </summary>
        private void OpenChest() {
            var open = _animator.GetBool("open");
            if (!open) {
                _animator.SetBool("open", true);
            } else {
                if (_openFragmentTask == null) {
                    _openFragmentTask = new Task(OpenFragment, CanOpenFragment);
                }

                _openFragmentTask.Start();
            }
        }

        private ITask _openFragmentTask;

        private bool CanOpenFragment() {
            // True only when layer 0 is in the open_idle state.
            return _animator.GetCurrentAnimatorStateInfo(0).fullPathHash == _openIdleHash;
        }

        private void OpenFragment() {
            _animator.Play(_openFragmentHash);
        }

        private void HideChest(bool chestChange, UnityAction onComplete = null) {
            // For a destroyed controller, Equals(null) is true, so a late call does nothing.
            if (this.Equals(null)) {
                return;
            }

            if (_openFragmentTask != null) {
                _openFragmentTask.Stop();
            }
            // Clears the show and open_fragment triggers and the open bool, then disables the
            // Animator, so the next show starts closed.
            _animator.ResetTrigger("show");
            _animator.ResetTrigger("open_fragment");
            _animator.SetBool("open", false);

            _animator.enabled = false;
            if (_chest == null || _chest.Equals(null)) {
                return;
            }

            // The chest is pooled even when it stays current, so a later ShowChest for this id
            // finds it.
            _pool[_lastId] = _chest;
            var anim = _chest.GetComponent<DG.Tweening.DOTweenAnimation>();
            if (anim != null) {
                // Earlier completion listeners are dropped and only onComplete is attached; with
                // no callback, the tween's completion hook is turned off.
                anim.hasOnComplete = onComplete != null;
                if (anim.hasOnComplete) {
                    if (anim.onComplete == null) {
                        anim.onComplete = new UnityEvent();
                    }
                    anim.onComplete.RemoveAllListeners();
                    anim.onComplete.AddListener(onComplete);
                }

                anim.DORestartById("hideChest");
            }

            // The chest is renamed "pool" and released only when the id changes, so ShowChest then
            // takes or loads the chest for the new id.
            if (chestChange) {
                _chest.name = "pool";
                _chest = null;
            }
        }

        private void OnSpawnComplete() {
            if (_onUnlockCallback != null) {
                _onUnlockCallback();
            }
        }

        private void OnOpenComplete() {
            if (_onOpenCompleteCallback != null) {
                _onOpenCompleteCallback();
            }
        }

        private void OnCompleteHideChest() {
            SetVisible(false);
        }

        public void SetActive(bool active) {
            _animator.enabled = active;
            // The renderer is looked up once, on first use, from the background particle system.
            if (_bgRenderer == null) {
                _bgRenderer = _bg.GetComponent<ParticleSystemRenderer>();
            }
            if (active) {
                _bg.Play();
                _bgRenderer.enabled = true;
                SetVisible(true);
            } else {
                // Stop halts emission and Clear removes particles already emitted.
                _bg.Stop();
                _bg.Clear();
                _bgRenderer.enabled = false;
                // The chest hides through its tween, with SetVisible(false) passed as the
                // completion callback; without a chest, the camera and light switch off at once.
                if (_chest != null) {
                    HideChest(true, () => SetVisible(false));
                } else {
                    SetVisible(false);
                }
                // Emptying _lastId makes the next Spawn treat any non-empty id as a change and
                // show its chest at once.
                _lastId = string.Empty;

                _animator.Rebind();
                SetSpeed(1f);
            }
        }

        public void SetSpeed(float autoMoveSpeed) {
            _animator.speed = autoMoveSpeed;
        }

        public void SetVisible(bool value) {
            // Each of the light and camera is switched only if it is assigned and its state
            // differs.
            if (_light != null && _light.enabled != value) {
                _light.enabled = value;
            }
            if (_camera != null && _camera.enabled != value) {
                _camera.enabled = value;
            }
        }
    }
}
