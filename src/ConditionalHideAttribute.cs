using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Ties a field's inspector display to a source field; the actual hiding or disabling is done by an
/// editor drawer.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Struct,
    Inherited = true)]
public class ConditionalHideAttribute : PropertyAttribute
{
    //The name of the bool field that will be in control
    public string ConditionalSourceField = string.Empty;
    /// <summary>
    /// A second source field, set only by assignment; no constructor takes it.
    /// </summary>
    public string ConditionalSourceField2 = string.Empty;
    //TRUE = Hide in inspector / FALSE = Disable in inspector 
    public bool HideInInspector = false;
    //Invert the condition of the original subject.
    public bool Inverse = false;

    /// <summary>
    /// Constructor for a given bool name.
    /// </summary>
    /// <param name="conditionalSourceField"></param>
    public ConditionalHideAttribute(string conditionalSourceField)
    {
        ConditionalSourceField = conditionalSourceField;
        HideInInspector = false;
        Inverse = false;
    }

    /// <summary>
    /// Constructor for a given bool name, and inspector option.
    /// </summary>
    /// <param name="conditionalSourceField"></param>
    /// <param name="hideInInspector"></param>
    public ConditionalHideAttribute(string conditionalSourceField, bool hideInInspector)
    {
        ConditionalSourceField = conditionalSourceField;
        HideInInspector = hideInInspector;
        Inverse = false;
    }

    /// <summary>
    /// Constructor for a given bool name, and inspector option.
    /// </summary>
    /// <param name="conditionalSourceField"></param>
    /// <param name="hideInInspector"></param>
    public ConditionalHideAttribute(string conditionalSourceField, bool hideInInspector, bool inverse)
    {
        ConditionalSourceField = conditionalSourceField;
        HideInInspector = hideInInspector;
        Inverse = inverse;
    }

    /// <summary>
    /// General constructor to be handled later (specify
    /// validity checks and inspector code separately via
    /// propertycontrollers for ex)
    /// </summary>
    /// <param name="hideInInspector"></param>
    public ConditionalHideAttribute(bool hideInInspector = false)
    {
        ConditionalSourceField = string.Empty;
        HideInInspector = hideInInspector;
        Inverse = false;
    }
}
