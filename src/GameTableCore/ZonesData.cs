/*
 * Keeps a singleton registry of named TransformData snapshots, which other code stores with
 * SetData and reads back with GetData. Awake must run before anything is accessed through
 * Instance, because it creates the cache and the empty fallback entry. A second instance destroys
 * its own component and leaves the first one in place. Each TransformData can also hold view
 * subzones, and GetSubzoneOrRootByCardIndex picks the subzone that holds a given card or falls
 * back to the zone itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Linq;

namespace GameTableCore
{
    public class ZonesData : MonoBehaviour
    {
        public static ZonesData _instance;
        public static ZonesData Instance { get { return _instance; } }

        /// <summary>
        /// GetData returns this for a null or empty name. It is one shared object, so a change a
        /// caller makes to it is seen by every later caller.
        /// </summary>
        private TransformData _emptyData;
        private Dictionary<string,TransformData> _cache;

        private void Awake()
        {
            if (Instance == null) _instance = this;
            else
            {
                Destroy(this);
                Debug.LogError("ZonesData can be singleton!!!");
                return;
            }
            _emptyData = new TransformData()
            {
                Rotation = Quaternion.identity,
                Position = new Vector3(9000, 9000, 9000)
            };

            _cache = new Dictionary<string,TransformData>();
        }
        public void SetData(string dataName, TransformData data)
        {
            _cache[dataName] = data;
        }
        /// <summary>
        /// Stores a snapshot of the transform's world position, rotation and lossy scale at call
        /// time, so later movement of the transform does not change the entry. An existing entry
        /// with the same name is replaced, and its other fields are lost.
        /// </summary>
        public TransformData SetData(string dataName, Transform tr)
        {
            _cache[dataName] = new TransformData
            {
                Position = tr.position,
                Rotation = tr.rotation,
                Scale = tr.lossyScale
            };
            return _cache[dataName];
        }
        public TransformData GetData(string dataName)
        {
            if (string.IsNullOrEmpty(dataName))
            {
                return _emptyData;
            }
            TransformData transform = null;
            // An unknown name logs an error and returns null, so callers get no fallback here,
            // unlike the empty-name case.
            if (!_cache.TryGetValue(dataName, out transform))
            {
                Debug.LogError("Data by name " + dataName + " not found");
            }
            return transform;
        }

        public string[] GetAllDataNames()
        {
            return _cache.Keys.ToArray();
        }

        public class TransformData
        {
            public Vector3 Position;
            public Quaternion Rotation;
            public Vector3 Scale;
            public bool IsMovebleZone;
            public string AnimationName;
            public Dictionary<string,string> AnimationFullNameFrom;
            public Dictionary<int,bool> CardsIndex;
            public short OneCardIndex;
            public List<TransformData> ViewSubzones;
            public string StaticAnimationName;

            public TransformData()
            {
                Rotation = Quaternion.identity;
                OneCardIndex = -100;
            }

            /// <summary>
            /// Scans subzones in order and returns the first match. A subzone with a CardsIndex
            /// matches by key, and one without it matches by OneCardIndex. For card 3 with subzone
            /// A {5} and subzone B (no CardsIndex, OneCardIndex 3), B is returned; if nothing
            /// matches, the zone itself is returned.
            /// </summary>
            public TransformData GetSubzoneOrRootByCardIndex(int cardIndex)
            {
                if (ViewSubzones != null)
                {
                    for (int i = 0; i < ViewSubzones.Count; i++)
                    {
                        if (ViewSubzones[i].CardsIndex != null)
                        {
                            if (ViewSubzones[i].CardsIndex.ContainsKey(cardIndex))
                            {
                                return ViewSubzones[i];
                            }
                        }
                        else if (ViewSubzones[i].OneCardIndex == cardIndex)
                        {
                            return ViewSubzones[i];
                        }
                    }
                }

                return this;
            }

            /// <summary>
            /// Reuses the existing list when there is one, so code that holds a reference to
            /// ViewSubzones sees the new contents.
            /// </summary>
            public void ReplaceViewSubzones(IEnumerable<TransformData> subzones)
            {
                if (ViewSubzones == null)
                {
                    ViewSubzones = new List<TransformData>(subzones);
                }
                else
                {
                    ViewSubzones.Clear();
                    ViewSubzones.AddRange(subzones);
                }
            }
        }
    }
}
