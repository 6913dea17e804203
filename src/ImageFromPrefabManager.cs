/*
 * Requests a sprite by Category and Id when the component is enabled (edit mode included). The
 * callback puts the sprite on Source, falling back to this object's Image, and ignores a null
 * result.
 */
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ImageFromPrefabManager : MonoBehaviour
{
    public Image Source;
    public string Category;
    public string Id;

    [ExecuteInEditMode]
    private void OnEnable()
    {
        // A null or empty Id makes no request, so the current sprite stays.
        if(!string.IsNullOrEmpty(Id))
            ResourcesSystem.GetObjByTypeAsync<Sprite>(new ElementCategory(Category, Id),
                GetPrefabAction, gameObject);
    }

    [ExecuteInEditMode]
    void GetPrefabAction(Sprite obj)
    {
        if (obj == null)
            return;
        if (Source == null)
            Source = GetComponent<Image>();

        if (Source != null)
            Source.sprite = obj;
    }
}
