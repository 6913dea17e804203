/*
 * Extends ConditionalHideAttribute with Min and Max bounds for a field. The constructor overwrites
 * the fields the base constructor set, leaving Inverse false.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class ConditionalHideRangeAttribute : ConditionalHideAttribute
{
    public float Min;
    public float Max;

    public ConditionalHideRangeAttribute(string conditionalSourceField, bool hideInInspector, float min, float max) : base(false)
    {
        Min = min;
        Max = max;
        ConditionalSourceField = conditionalSourceField;
        HideInInspector = hideInInspector;
        Inverse = false;
    }
}
