/*
 * Captures the local transform state of a root and its descendants down to a depth limit, either
 * from a live Transform hierarchy or from a TransformState snapshot, and writes it back with
 * LoadTransform. The root is kept apart at layer 0. Descendants are added depth-first to the
 * parallel Transforms and Datas lists, so index i in one list belongs to index i in the other.
 * RectTransforms also store anchors, offsets, pivot and size, and are restored through those
 * rather than through localPosition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class TransformStateDeep {

    [SerializeField] public TransformStateDeep.TransformData RootTransformData;
    [SerializeField] public Transform RootTransform;
    [SerializeField] public List<TransformData> Datas;
    [SerializeField] public List<Transform> Transforms;

    public TransformStateDeep(Transform tr, int deepCount) {
        Datas = new List<TransformData>();
        Transforms = new List<Transform>();
        RootTransform = tr;
        RootTransformData = this.CreateTransformData(tr, 0);
        for (int i = 0; i < tr.childCount; i++) {
            AddChild(tr.GetChild(i),1, deepCount);
        }
    }

    public TransformStateDeep(TransformState tr, int deepCount)
    {
        Datas = new List<TransformData>();
        Transforms = new List<Transform>();
        RootTransform = tr.Transform;
        RootTransformData = this.CreateTransformData(tr, 0);
        for (int i = 0; i < tr.Children.Length; i++)
        {
            AddChild(tr.Children[i],1, deepCount);
        }
    }

    private void AddChild(Transform tr, int layer, int deepCount) {
        // Children start at layer 1, so deepCount 0 keeps only the root and deepCount 1 adds just
        // the direct children. A node past the limit is skipped together with its whole subtree.
        if (layer > deepCount) return;
        this.Transforms.Add(tr);
        this.Datas.Add(this.CreateTransformData(tr,layer));
        for (int i = 0; i < tr.childCount; i++) {
            Transform child = tr.GetChild(i);
            this.AddChild(child, layer +1,deepCount);
        }
    }
    
    private void AddChild(TransformState tr, int layer, int deepCount)
    {
        if (layer > deepCount) return;
        // A null child state is skipped before anything is added, which keeps the two lists in
        // step.
        if (tr == null) return;

        this.Transforms.Add(tr.Transform);
        this.Datas.Add(this.CreateTransformData(tr, layer));
        if (tr.Children != null)
        {
            for (var i = 0; i < tr.Children.Length; i++)
            {
                AddChild(tr.Children[i], layer + 1, deepCount);
            }
        }
    }

    private TransformData CreateTransformData(Transform tr, int level) {
        TransformData data = new TransformData() {
            Layer = level,
            Position = tr.localPosition,
            Rotation = tr.localRotation,
            LocalScale =  tr.localScale
        };
        // For a plain Transform the rect fields stay at their zero defaults.
        RectTransform rectTr = tr as RectTransform;
        if (rectTr != null) {
            data.AnchorMax = rectTr.anchorMax;
            data.AnchorMin = rectTr.anchorMin;
            data.AnchoredPosition = rectTr.anchoredPosition;
            data.OffsetMax = rectTr.offsetMax;
            data.OffsetMin = rectTr.offsetMin;
            data.Pivot = rectTr.pivot;
            data.SizeDelta = rectTr.sizeDelta;
        }
        return data;
    }
    
    private TransformData CreateTransformData(TransformState tr, int level)
    {
        var data = new TransformData()
        {
            Layer = level,
            Position = tr.Position,
            Rotation = tr.Rotation,
            LocalScale = tr.LocalScale,
            AnchorMax = tr.AnchorMax,
            AnchorMin = tr.AnchorMin,
            AnchoredPosition = tr.AnchoredPosition,
            OffsetMax = tr.OffsetMax,
            OffsetMin = tr.OffsetMin,
            Pivot = tr.Pivot,
            SizeDelta = tr.SizeDelta
        };
        return data;
    }
    
    public void LoadTransform() {
        LoadTransformFromData(RootTransform,RootTransformData);
        // The loop stops at the shorter list, so if the serialized lists differ in length, the
        // extra entries are unused.
        for (int i = 0; i < this.Transforms.Count && i < this.Datas.Count; i++) {
            LoadTransformFromData(this.Transforms[i],this.Datas[i]);
        }
    }

    public void LoadTransformFromData(Transform tr, TransformData data) {
        if (tr == null) return;
        RectTransform rectTr = tr as RectTransform;
        // A RectTransform is placed through its anchors and offsets, so localPosition is not
        // written for it.
        if (rectTr != null) {
            this.LoadRectTransform(rectTr,data);
        } else {
            tr.localPosition = data.Position;
        }
        tr.localRotation = data.Rotation;
        tr.localScale = data.LocalScale;
    }

    /// <summary>
    /// Offsets, size delta and anchored position depend on one another and on the anchors and
    /// pivot. The pivot and anchors are therefore set first, and the values set later in this
    /// sequence decide the final size and placement.
    /// </summary>
    private void LoadRectTransform(RectTransform tr, TransformData data) {
        tr.pivot = data.Pivot;
        tr.anchorMax = data.AnchorMax;
        tr.anchorMin = data.AnchorMin;
        tr.offsetMax = data.OffsetMax;
        tr.offsetMin = data.OffsetMin;
        tr.sizeDelta = data.SizeDelta;
        tr.anchoredPosition = data.AnchoredPosition;
    }
    
    [Serializable]
    public class TransformData {
        [SerializeField] public int Layer;
        [SerializeField] public Vector3 Position;
        [SerializeField] public Quaternion Rotation;
        [SerializeField] public Vector3 LocalScale;
        [SerializeField] public Vector2 SizeDelta;
        [SerializeField] public Vector2 Pivot;
        [SerializeField] public Vector2 OffsetMin;
        [SerializeField] public Vector2 OffsetMax;
        [SerializeField] public Vector2 AnchoredPosition;
        [SerializeField] public Vector2 AnchorMin;
        [SerializeField] public Vector2 AnchorMax;
    }

}
