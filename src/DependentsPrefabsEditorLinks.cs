/*
 * Declares an empty component that carries no data or logic of its own.
 */
using UnityEngine;

public class DependentsPrefabsEditorLinks : MonoBehaviour { }
