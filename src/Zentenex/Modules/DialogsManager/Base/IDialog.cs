using System;
using UnityEngine.UI;

namespace Zentenex.Modules.DialogsManager.Base
{
    /// <summary>
    /// A dialog as the DialogsManager sees it: its canvas layer, its input raycaster and its life.
    /// </summary>
    public interface IDialog
    {
        string name { get; }

        /// <summary>
        /// The sorting order of the dialog's canvas, -1 without a canvas.
        /// </summary>
        int LayerCanvas { get; }

        GraphicRaycaster GraphicRaycaster { get; }

        bool IsDestroyed { get; }

        Type CurrentType { get; }

        void Close();
    }
}
