using System;
using System.Collections.Generic;
using UnityEngine;
using Zentenex.Architecture.BaseClasses;

namespace Services.Rewards
{
    /// <summary>
    /// Finds the view prefab that draws a reward element at a given place. The prefabs are linked
    /// per reward name in the scene.
    /// </summary>
    public class RewardManager : InstanceBase<RewardManager>
    {
        [Serializable]
        private struct RewardViews
        {
            public string Name;
            public RewardLinksObject Links;
        }

        [SerializeField]
        private List<RewardViews> _views = new List<RewardViews>();

        /// <summary>
        /// Null when the reward has no view for that place.
        /// </summary>
        public GameObject GetView(RewardElement element, PositionUsed position)
        {
            foreach (RewardViews views in _views)
            {
                if (views.Name == element.Name && views.Links != null)
                {
                    return views.Links.GetView(position);
                }
            }

            return null;
        }
    }
}
