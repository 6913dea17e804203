/*
 * Maps lowercased ProgramAnimation asset names to the assets referenced by BezierViewer components
 * on this object's direct children, built in Awake. A later child with the same name replaces an
 * earlier one.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProgramAnimationCollections : MonoBehaviour {
    private Dictionary<string, ProgramAnimation> _animations;
    private ProgramAnimation _default;

    public void Awake() {
        _animations = new Dictionary<string, ProgramAnimation>(transform.childCount);
        for (int i = 0; i < transform.childCount; i++) {
            var child = transform.GetChild(i);
            if (child == null) {
                continue;
            }

            var bv = child.GetComponent<BezierViewer>();
            if (bv != null) {
                if (bv.ControlledAnimation != null) {
                    _animations[bv.ControlledAnimation.name.ToLower()] = bv.ControlledAnimation;
                }
            }
        }
    }

    /// <summary>
    /// The lookup ignores case. A miss returns the entry named default, cached in _default once
    /// found, or null if there is none.
    /// </summary>
    public ProgramAnimation Get(string aName) {
        aName = aName.ToLower();
        if (!_animations.TryGetValue(aName, out var animation)) {
            if (_default != null) {
                return _default;
            } else {
                _animations.TryGetValue("default", out animation);
                _default = animation;
            }
        }

        return animation;
    }
}
