/*
 * View holder for the infinite scroll list that shows a block's name as its header text.
 */
using Zentenex.Modules.InfiniteScroll;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity.FriendsTab
{
    internal class FriendsBlockHeader : ViewHolder
    {
        [SerializeField] private Text _blockNameLabel;

        public void Repaint(string blockName)
        {
            _blockNameLabel.text = blockName;
        }
    }
}
