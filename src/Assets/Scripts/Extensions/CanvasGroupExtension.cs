/*
 * Shows or hides a CanvasGroup through its alpha and raycast blocking, leaving its interactable
 * flag as it is.
 */
using UnityEngine;

namespace Assets.Scripts.Extensions
{
    public static class CanvasGroupExtension
    {
        public static void SetActive(this CanvasGroup canvasGroup, bool active)
        {
            canvasGroup.alpha = active ? 1 : 0;
            canvasGroup.blocksRaycasts = active;
        }
    }
}
