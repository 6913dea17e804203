/*
 * Holds the static list of pending view-show requests used by ShowUnique and expires them once per
 * frame. Each ViewInfo stores a view name and the last frame it stays valid. Update walks the list
 * and drops every record whose frame has passed.
 */
using System.Collections.Generic;
using Zentenex.Architecture.BaseClasses;
using UINavigator.Core;
using UINavigator.Core.NavigateCommands;
using UINavigator.Core.UIViewComponents;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Helpers
{
    public partial class UINavigationHelper : MonoBehaviour
    {
        private const int _FRAME_INVALIDE_VALUE = 15;

        private static readonly LinkedList<ViewInfo> _callList = new LinkedList<ViewInfo>();

        private void Update()
        {
            if (_callList.Count == 0)
                return;

            int frame = Time.frameCount;
            var node = _callList.First;
            while (node != null)
            {
                // Next is read before Remove because removing a node detaches it and clears its
                // links.
                var nextNode = node.Next;
                // A record with FrameInvalid 115 survives frame 115 and is dropped on the first
                // Update at frame 116 or later.
                if (node.Value.FrameInvalid < frame)
                {
                    _callList.Remove(node);
                }

                node = nextNode;
            }
        }

        private class ViewInfo
        {
            public ViewInfo(string name, int frameInvalid)
            {
                Name = name;
                FrameInvalid = frameInvalid;
            }

            public string Name { get; private set; }
            public int FrameInvalid { get; private set; }
        }
    }
}
