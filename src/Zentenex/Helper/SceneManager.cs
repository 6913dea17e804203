/*
 * Returns the first active scene object with exactly this name, or null.
 */
using System.Linq;
using UnityEngine;

namespace Zentenex.Helper
{
    public static class SceneManager
    {
        public static GameObject FindFirstGameObjectByName(string name)
        {
            return GameObject.FindObjectsOfType<GameObject>().FirstOrDefault(t => t.name == name);
        }
    }
}
