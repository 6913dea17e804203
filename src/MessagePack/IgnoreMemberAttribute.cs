/*
 * Marker for fields and properties, at most once per member and inherited; it carries no data, so
 * only its presence counts.
 */
using System;

namespace MessagePack
{
    [AttributeUsage(
        AttributeTargets.Field | AttributeTargets.Property,
        AllowMultiple = false,
        Inherited = true)
    ]
    public class IgnoreMemberAttribute : Attribute
    {
    }
}
