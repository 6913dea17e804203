/*
 * Marks a class or struct, at most once; KeyAsPropertyName defaults to false when no argument is
 * given.
 */
using System;

namespace MessagePack
{
    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Struct,
        AllowMultiple = false,
        Inherited = true)
    ]
    public class MessagePackObjectAttribute : Attribute
    {
        public MessagePackObjectAttribute(bool keyAsPropertyName = false) { KeyAsPropertyName = keyAsPropertyName; }
        public bool KeyAsPropertyName { get; private set; }
    }
}
