/*
 * Poses a target object at a point in an animation clip. Setting NormalizeValue maps 0..1 onto the
 * clip's length and samples the clip at that time, and Start applies the serialized start value
 * once.
 */
using UnityEngine;

public class AnimationLerp : MonoBehaviour {
    [SerializeField]
    private GameObject _target;

    [SerializeField]
    private AnimationClip _clip;

    [SerializeField]
    private float _startValue;

    private float _normalizeValue = -1;

    public float NormalizeValue {
        get { return _normalizeValue; }
        set {
            if (Mathf.Approximately(_normalizeValue, value))
                return;
            
            _normalizeValue = value;
            if (_target == null) {
                Debug.LogError("AnimationLerp:: Target == null", this);
            } else if (_clip == null) {
                Debug.LogError("AnimationLerp:: Clip == null", this);
            } else {
                _clip.SampleAnimation(_target, Mathf.Lerp(0, _clip.length, value));
            }
            
            // Zero is stored as -1 so that a later set to zero is not skipped as unchanged and
            // samples the clip again.
            if (Mathf.Approximately(_normalizeValue, 0)) {
                _normalizeValue = -1;
            }
        }
    }

    private void Start() {
        NormalizeValue = _startValue;
    }
}
