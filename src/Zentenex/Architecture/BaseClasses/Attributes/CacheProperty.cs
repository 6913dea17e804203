/*
 * Marks a property with the GameObject name whose component CacheProps finds for it.
 */
using System;

namespace Zentenex.Architecture.BaseClasses.Attributes {
    [AttributeUsage( AttributeTargets.Property )]
    public class CacheProperty : Attribute {
        public readonly string NameGo;

        public CacheProperty( string nameGo ) {
            NameGo = nameGo;
        }
    }
}
