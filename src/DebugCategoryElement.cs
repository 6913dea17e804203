/*
 * Base for debug-panel rows that can be pooled: SetName writes the text label, and Init stores the
 * owning module so that DestroyMe can hand this row back to it for removal.
 */
using Zentenex.Helper;
using UnityEngine;
using UnityEngine.UI;

public abstract class DebugCategoryElement : MonoBehaviour, IPoolObject
{
    [SerializeField]
    UnityEngine.UI.Text _key;

    private DebugCategoryModule _owner;

    public bool isNull => false;

    GameObject IPoolObject.gameObject => gameObject;

    Transform IPoolObject.transform => transform;

    internal void Init(DebugCategoryModule owner)
    {
        _owner = owner;
    }

    internal void SetName(string nameField)
    {
        _key.text = nameField;
    }

    internal void DestroyMe()
    {
        _owner.Destroy(this);
    }
}
