/*
 * Marker for constructors, at most once per constructor, and it carries no data.
 */
using System;

namespace MessagePack
{
    [AttributeUsage(
        AttributeTargets.Constructor,
        AllowMultiple = false,
        Inherited = true)
    ]
    public class SerializationConstructorAttribute : Attribute
    {
    }
}
