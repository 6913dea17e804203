/*
 * Adds a DOTween shortcut that moves a RectTransform's anchoredPosition along a path of points
 * over the given duration.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace Scripts.UI.Extensions.DOTween
{
    public static class ShortcutExtensions
    {
        internal static TweenerCore<Vector3, Path, PathOptions> DOAnchoredPositionPath(this RectTransform target, Vector3[] path,
            float duration, PathType pathType = PathType.Linear, int resolution = 1)
        {
            // A resolution below 1 is clamped to 1 before the Path is built.
            if (resolution < 1) resolution = 1;
            Path p = new Path(pathType, path, resolution, Color.red);
            TweenerCore<Vector3, Path, PathOptions> t = DG.Tweening.DOTween.To(PathPlugin.Get(), () => target.anchoredPosition, x =>
            {
                target.anchoredPosition = x;
                // Forcing a rect update on every step makes the new anchored position visible to
                // dependent transforms within the same frame.
                target.ForceUpdateRectTransforms();
            }, p, duration).SetTarget((object) target);
            t.plugOptions.mode = PathMode.Ignore;
            t.plugOptions.useLocalPosition = true;
            return t;
        }
    }
}
