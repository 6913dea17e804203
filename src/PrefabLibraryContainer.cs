/*
 * A Unity asset type, created from the editor's asset menu, that holds only a Name string.
 */
using UnityEngine;
using System.Security.Cryptography;

[CreateAssetMenu(fileName = "PrefabsLibrary", menuName = "SyrinoObjects/PrefabsLibrary", order = 0)]
public class PrefabLibraryContainer : ScriptableObject
{
    public string Name;
}
