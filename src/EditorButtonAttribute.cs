using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Marks a field for an editor button drawer.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class EditorButtonAttribute : PropertyAttribute
{
}
