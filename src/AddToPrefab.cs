/*
 * On Awake, removes this guid's entry from PrefabInspectionsHolder, taking its textures out of
 * undependentTextures and dropping its foldout flag; an unknown guid changes nothing.
 */
using UnityEngine;

public class AddToPrefab : MonoBehaviour
{
    public string guid;

    private void Awake()
    {
        if (!PrefabInspectionsHolder.prefabs.ContainsKey(this.guid))
            return;
        
        foreach (var texture in PrefabInspectionsHolder.prefabs[this.guid].textures)
            PrefabInspectionsHolder.undependentTextures.Remove(texture);
        
        PrefabInspectionsHolder.prefabs.Remove(this.guid);
        PrefabInspectionsHolder.foldoutValues.Remove(this.guid);
    }
}
