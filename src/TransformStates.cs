/*
 * Saves and restores layouts of a GameObject hierarchy as named states. TransformState records
 * local position, rotation and scale, plus RectTransform anchors, pivot, offsets and size, for a
 * transform and all of its children, and writes them back in LoadTransform. GameObjectDataDeep
 * records the active flag of a GameObject and its descendants down to a depth limit, and restores
 * those flags. TransformStates keeps one saved entry per name in parallel arrays indexed by state.
 * SaveState and AddLayer capture the current hierarchy, and SetActiveState applies a stored one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Linq;

[System.Serializable]
public class GameObjectDataDeep
{
    [System.Serializable]
    public class GameObjectData
    {
        [SerializeField]
        public bool IsActive;
        /// <summary>
        /// Layer holds the object's depth in the hierarchy (root 0, children 1), not a Unity layer.
        /// </summary>
        [SerializeField]
        public int Layer;
    }

    [SerializeField]
    public GameObjectData RootTransformData;

    [SerializeField]
    public GameObject RootTransform;    

    /// <summary>
    /// Datas and Transforms are parallel lists, so entry i of Datas describes Transforms[i].
    /// </summary>
    [SerializeField]
    public List<GameObjectData> Datas;    
    

    [SerializeField]
    public List<GameObject> Transforms;    

    /// <summary>
    /// Captures the root at depth 0, then descendants depth-first with each parent before its
    /// children. A deepCount of 0 keeps only the root, and 1 adds direct children.
    /// </summary>
    public GameObjectDataDeep(GameObject tr, int deepCount)
    {
        Datas = new List<GameObjectData>();
        Transforms = new List<GameObject>();
        RootTransform = tr;
        RootTransformData = CreateTransformData(tr, 0);

        for (int i = 0; i < tr.transform.childCount; i++)
        {
            AddChild(tr.transform.GetChild(i).gameObject, 1,deepCount);
        }
    }

    void AddChild(GameObject tr, int layer, int deepCount)
    {
        // Returning here also skips the whole subtree below this object.
        if (layer > deepCount) return;
        Transforms.Add(tr);
        Datas.Add(CreateTransformData(tr, layer));
        
        for (int i = 0; i < tr.transform.childCount; i++)
        {
            var child = tr.transform.GetChild(i).gameObject;
            AddChild(child, layer+1, deepCount);
        }
    }

    GameObjectData CreateTransformData(GameObject tr, int level)
    {
        var data = new GameObjectData
        {
            Layer = level,
            IsActive = tr.activeSelf,            
        };

        return data;
    }

    /// <summary>
    /// Restores the root first, then each captured object in capture order. If the lists differ in
    /// length, only the common part is applied.
    /// </summary>
    public void LoadTransform()
    {
        LoadTransformFromData(RootTransform, RootTransformData);
        
        if(Transforms != null && Datas != null)
        for (int i = 0; i < Transforms.Count && i < Datas.Count; i++)
        {
            LoadTransformFromData(Transforms[i], Datas[i]);
        }
    }

    /// <summary>
    /// Null objects or data are skipped, such as a child destroyed since capture.
    /// </summary>
    public void LoadTransformFromData(GameObject tr, GameObjectData data)
    {
        if (tr != null && data != null)
        {
            tr.SetActive(data.IsActive);
        }
    }
}

[System.Serializable]
public class TransformState
{
    [SerializeField]
    public Vector3 Position;
    [SerializeField]
    public Quaternion Rotation;
    [SerializeField]
    public Vector3 LocalScale;

    [SerializeField]
    public Vector2 SizeDelta;
    [SerializeField]
    public Vector2 Pivot;
    [SerializeField]
    public Vector2 OffsetMin;
    [SerializeField]
    public Vector2 OffsetMax;
    [SerializeField]
    public Vector2 AnchoredPosition;
    [SerializeField]
    public Vector2 AnchorMin;
    [SerializeField]
    public Vector2 AnchorMax;
    [SerializeField]
    public Transform Transform;
    [SerializeField]
    public TransformState[] Children;

    /// <summary>
    /// Captures the whole subtree with no depth limit. RectTransform fields are read only for UI
    /// transforms.
    /// </summary>
    public TransformState(Transform tr)
    {
        SetTransform(tr);

        if (tr is RectTransform rectTr)
        {
            SatRectTransform(rectTr);
        }
    }

    void SetTransform(Transform tr)
    {
        Position = tr.localPosition;
        Rotation = tr.localRotation;
        LocalScale = tr.localScale;
        Transform = tr;
        Children = new TransformState[tr.childCount];
        for (int i = 0; i < tr.childCount; i++)
        {
            Children[i] = new TransformState(tr.GetChild(i));
        }
    }

    void SatRectTransform(RectTransform tr)
    {
        AnchorMax = tr.anchorMax;
        AnchorMin = tr.anchorMin;
        AnchoredPosition = tr.anchoredPosition;
        OffsetMax = tr.offsetMax;
        OffsetMin = tr.offsetMin;
        Pivot = tr.pivot;
        SizeDelta = tr.sizeDelta;
    }

    /// <summary>
    /// UI transforms are restored through their RectTransform fields and other transforms through
    /// localPosition. Rotation, scale and children are restored for both.
    /// </summary>
    public void LoadTransform()
    {
        if (Transform == null) return;
        if (Transform is RectTransform)
        {
            LoadRectTransform(Transform as RectTransform);
        }
        else
        {
            Transform.localPosition = Position;
        }
        
        Transform.localRotation = Rotation;
        Transform.localScale = LocalScale;
        
        foreach(var child in Children)
        {
            child.LoadTransform();
        }
    }

    void LoadRectTransform(RectTransform tr)
    {
        // Anchors and pivot are set first because offsets, sizeDelta and anchoredPosition are
        // defined relative to them. anchoredPosition is set last so it decides the final position.
        tr.pivot = Pivot;
        
        tr.anchorMax=AnchorMax;
        tr.anchorMin=AnchorMin;
        
        tr.offsetMax=OffsetMax;
        tr.offsetMin=OffsetMin;
        
        tr.sizeDelta=SizeDelta;
        tr.anchoredPosition=AnchoredPosition;
    }
}

public class TransformStates : MonoBehaviour
{
    /// <summary>
    /// The index into Names, StatesDeep and GameDatas of the state applied last.
    /// </summary>
    public int ActiveState;
    public TransformStateDeep[] StatesDeep;    
    /// <summary>
    /// When set, active flags are also tracked and restored per state.
    /// </summary>
    public bool  UseActiveObjectSetting;
    public GameObjectDataDeep[] GameDatas;    

    /// <summary>
    /// The depth limit for captures. The large default covers the whole hierarchy in practice.
    /// </summary>
    public int DeepCount = 100000;
    public string[] Names = new[] { "default" };

    public void SetActiveState(int state)
    {
        // Only indices within Names are accepted. Selecting the current state again does nothing,
        // so reapplying it needs a switch to a different state first.
        if (state < 0 || state >= Names.Length)
        {
            Debug.LogError("state cannotr load:" + state);
            return;
        }
        if (ActiveState == state) return;
        ActiveState = state;        

        StatesDeep[ActiveState].LoadTransform();
        if (UseActiveObjectSetting)
        {
            // If GameDatas is missing or shorter than Names, it is replaced with an empty array,
            // which drops earlier captures, and nothing is restored on this call.
            if (GameDatas == null)
            {
                GameDatas = new GameObjectDataDeep[Names.Length];
            }
            else if (GameDatas.Length < Names.Length)
            {
                GameDatas = new GameObjectDataDeep[Names.Length];
            }
            else if (GameDatas[ActiveState] != null)
            {
                GameDatas[ActiveState].LoadTransform();
            }
            else
            {
                // A state with no flags yet captures them now from its saved root, after its
                // layout has been applied.
                GameDatas[ActiveState] = new GameObjectDataDeep(StatesDeep[ActiveState].RootTransform.gameObject, DeepCount);
            }
        }
    }

    public int GetStateIndexByName(string stateName)
    {
        for (int i = 0; i < Names.Length; i++)
        {
            if (Names[i] == stateName) return i;
        }
        return -1;
    }

    public void SetActiveState(string stateName)
    {
        var index = GetStateIndexByName(stateName);
        if (index >= 0)
        {
            SetActiveState(index);
        }
    }

    public void SaveState()
    {
        // Runs only outside play mode.
        if (Application.isPlaying)
            return;
                
        if (Names == null)
        {
            Names = new[] { "default" };
        }
        
        if (StatesDeep == null || StatesDeep.Length == 0)
        {
            StatesDeep = new TransformStateDeep[1];
        }

        if (GameDatas == null)
        {
            GameDatas = new GameObjectDataDeep[1];
        }

        // Growing GameDatas replaces the array and discards the entries captured before.
        if (GameDatas.Length < StatesDeep.Length)
        {
            GameDatas = new GameObjectDataDeep[StatesDeep.Length];
        }

        // An out-of-range ActiveState is reset to 0 before capturing.
        if (ActiveState >= Names.Length || ActiveState < 0)
        {
            ActiveState = 0;
        }
        
        StatesDeep[ActiveState] = new TransformStateDeep(transform, DeepCount);

        if (UseActiveObjectSetting)
        {
            GameDatas[ActiveState] = new GameObjectDataDeep(gameObject, DeepCount);        
        }
    }    

    /// <summary>
    /// Returns -1 if the name already exists. Otherwise it appends the name with a capture of the
    /// current layout and active flags, whatever UseActiveObjectSetting is set to, and returns the
    /// new index. StatesDeep and GameDatas must be non-null, because the List constructor throws on
    /// null.
    /// </summary>
    public int AddLayer(string newLayerName)
    {
        for (int i = 0; i < Names.Length; i++)
        {
            if (Names[i] == newLayerName)
            {
                return -1;
            }
        }

        var n = new List<string>(Names);
        n.Add(newLayerName);
        Names = n.ToArray();
        
        var d = new List<TransformStateDeep>(StatesDeep);
        d.Add(new TransformStateDeep(transform, DeepCount));
        StatesDeep = d.ToArray();

        var g = new List<GameObjectDataDeep>(GameDatas);
        g.Add(new GameObjectDataDeep(gameObject, DeepCount));
        GameDatas = g.ToArray();

        return Names.Length - 1;
    }
}
