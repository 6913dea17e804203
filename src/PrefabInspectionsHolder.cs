/*
 * Static shared state keyed by prefab guid: one ObjList per prefab with its textures, a foldout
 * flag for each prefab, and a linked list of textures. AddToPrefab removes a prefab's entries from
 * all three.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PrefabInspectionsHolder
{
    public static Dictionary<string, ObjList> prefabs = new Dictionary<string, ObjList>();
    public static Dictionary<string, bool> foldoutValues = new Dictionary<string, bool>();
    public static LinkedList<Texture> undependentTextures = new LinkedList<Texture>();
    
    public class ObjList
    {
        public Object Obj;
        public List<Texture> textures;
    }
    
    public static void CreatePrefabsInfoFromAssetDatabase()
    {
    }
}
