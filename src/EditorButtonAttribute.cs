using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Marks a field or method for an editor button drawer.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method)]
public class EditorButtonAttribute : PropertyAttribute
{
}
