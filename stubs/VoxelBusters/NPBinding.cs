// Stand-in for VoxelBusters Cross Platform Native Plugins (VoxelBusters.NativePlugins): NPBinding with its UI, sharing and game services.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The plugin's entry point, in the global namespace as in the plugin.</summary>
public static class NPBinding
{
    private static readonly VoxelBusters.NativePlugins.UI _ui = new VoxelBusters.NativePlugins.UI();
    private static readonly VoxelBusters.NativePlugins.Sharing _sharing = new VoxelBusters.NativePlugins.Sharing();
    private static readonly VoxelBusters.NativePlugins.GameServices _gameServices = new VoxelBusters.NativePlugins.GameServices();

    public static VoxelBusters.NativePlugins.UI UI { get { return _ui; } }
    public static VoxelBusters.NativePlugins.Sharing Sharing { get { return _sharing; } }
    public static VoxelBusters.NativePlugins.GameServices GameServices { get { return _gameServices; } }
}

namespace VoxelBusters.NativePlugins
{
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
