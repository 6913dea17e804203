/*
 * Holds one instance of a prefab as a child of this object, created on Awake or on the first
 * GetClone. Without ResourceId the assigned Prefab is instantiated at once. With one,
 * ResourcesSystem loads it asynchronously and Reload builds the copy when the result arrives, so
 * GetClone can return null until then.
 */
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;

namespace Zentenex.Helper
{
    public class PrefabContainer : MonoBehaviour
    {
        public UnityEngine.GameObject Prefab;
        public string ResourceId;

        public bool ViewInEditor;

        private UnityEngine.Transform Clone;

        /// <summary>
        /// Reads false and ignores writes while no clone exists, including during an async load.
        /// </summary>
        public bool Enable
        {
            get
            {
                if (Clone == null) return false;
                return Clone.gameObject.activeSelf;
            }
            set
            {
                if (Clone != null)
                    Clone.gameObject.SetActive(value);
            }
        }

        public void Awake()
        {
            Init();
        }

        public UnityEngine.Transform GetClone()
        {
            Init();
            return Clone;
        }

        private void Init()
        {
            // Guard against a second spawn; with ResourceId a load started before Clone is set can
            // still be started again, and Reload keeps only the first copy.
            if (Clone == null)
            {
                if (string.IsNullOrEmpty(ResourceId))
                {
                    if (Prefab == null)
                    {
                        SyrinoLogger.Log("Mising prefab!!!!");
                    }
                    UnityEngine.GameObject go = UnityEngine.GameObject.Instantiate(Prefab);
                    // Renames the copy to the prefab's name, dropping the suffix Instantiate adds.
                    go.name = Prefab.name;
                    go.transform.SetParent(this.transform, false);
                    Clone = go.transform;
                }
                else
                {
                    ResourcesSystem.GetPrefabAsync(ResourceId, Reload);
                }
            }
        }


        private void Reload(object obj)
        {
            // A load that ends after the clone exists spawns no second copy.
            if (Clone != null)
            {
                return;
            }
            // The loaded object is cast to GameObject and kept in Prefab as well.
            this.Prefab = obj as GameObject;
            GameObject go = GameObject.Instantiate(Prefab);
            go.name = Prefab.name;
            go.transform.SetParent(this.transform, false);
            Clone = go.transform;
        }
    }
}
