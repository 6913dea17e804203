// Stand-in for VoxelBusters Cross Platform Native Plugins (VoxelBusters.NativePlugins): NPBinding with its UI, sharing and game services.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public static class NPBinding
    {
        private static readonly UI _ui = new UI();
        private static readonly Sharing _sharing = new Sharing();
        private static readonly GameServices _gameServices = new GameServices();

        public static UI UI { get { return _ui; } }
        public static Sharing Sharing { get { return _sharing; } }
        public static GameServices GameServices { get { return _gameServices; } }
    }

    public enum eToastMessageLength { SHORT, LONG }

    /// <summary>Native UI: toasts are written to the log and kept; no screen shows them.</summary>
    public class UI
    {
        public readonly List<string> Toasts = new List<string>();
        public Vector2 PopoverPoint { get; private set; }

        public void ShowToast(string message, eToastMessageLength length)
        {
            Toasts.Add(message);
            Debug.Log("Toast (" + length + "): " + message);
        }

        /// <summary>Anchors the next popover (the share sheet on tablets) at the last touch or click.</summary>
        public void SetPopoverPointAtLastTouchPosition()
        {
            Vector3 point = Input.mousePosition;
            PopoverPoint = new Vector2(point.x, point.y);
        }
    }

    public enum eShareOptions { MESSAGE, MAIL, FB, TWITTER, WHATSAPP }

    public enum eShareResult { CLOSED }

    public class ShareSheet
    {
        public string Text;
        public eShareOptions[] ExcludedShareOptions = new eShareOptions[0];
    }

    /// <summary>
    /// The system share sheet. No share targets exist here, so a sheet shown is closed at once
    /// and reported CLOSED; the sheets shown are kept.
    /// </summary>
    public class Sharing
    {
        public delegate void SharingCompletion(eShareResult result);

        public readonly List<ShareSheet> Shown = new List<ShareSheet>();

        public void ShowView(ShareSheet shareSheet, SharingCompletion onCompletion)
        {
            if (shareSheet == null) throw new ArgumentNullException("shareSheet");
            Shown.Add(shareSheet);
            if (onCompletion != null) onCompletion(eShareResult.CLOSED);
        }
    }
}
