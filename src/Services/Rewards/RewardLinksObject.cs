/*
 * Maps each PositionUsed to a GameObject for reward views. Unity serializes only the _pairs list,
 * so the two callbacks copy between the forms: _pairs is rebuilt from _links before saving, and
 * _links from _pairs after loading. GetView looks positions up in the dictionary.
 */
using System;
using System.Collections.Generic;
using Zentenex.Helper;
using UnityEngine;

namespace Services.Rewards
{
    [Serializable]
    public class RewardLinksObject : ISerializationCallbackReceiver
    {
        /// <summary>
        /// The serialized form that Unity saves and the inspector edits.
        /// </summary>
        [SerializeField] private List<SerializedPair> _pairs = new List<SerializedPair>();

        /// <summary>
        /// This is the live dictionary. Changes made to it reach _pairs at the next serialization.
        /// </summary>
        public Dictionary<PositionUsed, GameObject> Links => _links;
        
        private Dictionary<PositionUsed, GameObject> _links = new Dictionary<PositionUsed, GameObject>();

        public GameObject GetView(PositionUsed position)
        {
            // An empty map logs an error before returning null. A position that is missing from a
            // non-empty map returns null without logging.
            if (_links.Count == 0)
            {
                SyrinoLogger.LogError("RewardLinksObject:: GetView() Don't get view. Links empty");
                return null;
            }

            if (!_links.ContainsKey(position))
            {
                return null;
            }

            return _links[position];
        }
        #region SerializeHelper
        //custom serialization because Unity only serializes two types by default: list and array.

        [Serializable]
        private struct SerializedPair
        {
            public PositionUsed Key;
            public GameObject GameObject;

            public SerializedPair(PositionUsed key, GameObject gameObject)
            {
                Key = key;
                GameObject = gameObject;
            }

            public static explicit operator KeyValuePair<PositionUsed, GameObject>(SerializedPair pair)
            {
                var res = new KeyValuePair<PositionUsed, GameObject>(pair.Key, pair.GameObject);
                return res;
            }

            public static implicit operator SerializedPair(KeyValuePair<PositionUsed, GameObject> pair)
            {
                var res = new SerializedPair(pair.Key, pair.Value);
                return res;
            }
        }

        public void OnAfterDeserialize()
        {
            // The dictionary is cleared first, so loading again does not hit keys that are already
            // there.
            _links.Clear();
            foreach (var pair in _pairs)
            {
                // Add throws if _pairs holds the same key twice, so each position may appear only
                // once.
                _links.Add(pair.Key, pair.GameObject);
            }
        }

        public void OnBeforeSerialize()
        {
            // The list is cleared first, so saving again does not append every pair a second time.
            _pairs.Clear();
            foreach (var pair in _links)
            {
                _pairs.Add(pair); //using the implicit operator
            }
        }
        #endregion
    }
}
