/*
 * Holds either an integer or a string key; each constructor sets one and leaves the other null, so
 * readers can tell which form was used.
 */
using System;

namespace MessagePack
{
    [AttributeUsage(
        AttributeTargets.Field | AttributeTargets.Property,
        AllowMultiple = false,
        Inherited = true)
    ]
    public class KeyAttribute : Attribute
    {
        public KeyAttribute(int x) { IntKey = x; }
        public KeyAttribute(string x) { StringKey = x; }
        public int? IntKey { get; private set; }
        public string StringKey { get; private set; }
    }
}
