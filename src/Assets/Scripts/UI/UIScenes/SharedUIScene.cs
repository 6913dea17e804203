using UnityEngine;

namespace Assets.Scripts.UI.UIScenes
{
    /// <summary>
    /// Root object of a shared UI scene, such as SharedLobbyUI or GameTableUI. It registers with
    /// SharedUISceneHelper under its scene's name, and only the scene switched to stays active.
    /// Loaded once, it outlives the Lobby and GameTable scenes that replace each other.
    /// </summary>
    public class SharedUIScene : MonoBehaviour
    {
        [SerializeField] private Transform _uiRoot;

        /// <summary>
        /// The parent of the scene's views; the root itself when none is set.
        /// </summary>
        public Transform UiRoot => _uiRoot != null ? _uiRoot : transform;

        public bool IsActive => gameObject.activeSelf;

        private void Awake()
        {
            SharedUISceneHelper.Register(gameObject.scene.name, this);
            DontDestroyOnLoad(gameObject);
        }

        private void OnDestroy()
        {
            SharedUISceneHelper.Unregister(this);
        }

        /// <summary>
        /// Views hear of the change through OnSharedUISceneChangedActive while they are active.
        /// </summary>
        internal void SetActive(bool active)
        {
            if (IsActive == active)
                return;

            if (active)
            {
                gameObject.SetActive(true);
                BroadcastMessage("OnSharedUISceneChangedActive", true, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                BroadcastMessage("OnSharedUISceneChangedActive", false, SendMessageOptions.DontRequireReceiver);
                gameObject.SetActive(false);
            }
        }
    }
}
