/*
 * Pairs an integer key with a subtype; since AllowMultiple is true, one interface or class can
 * list several pairs, and derived types do not inherit them.
 */
using System;

namespace MessagePack
{
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class,
        AllowMultiple = true,
        Inherited = false)]
    public class UnionAttribute : Attribute
    {
        public UnionAttribute(int key, Type subType)
        {
            Key = key;
            SubType = subType;
        }

        public int Key { get; private set; }
        public Type SubType { get; private set; }
    }
}
