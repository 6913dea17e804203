/*
 * PropertyAttribute subclass for marking serialized fields. It can be built with or without a
 * StyleFlags value and exposes a read-only Style property.
 */
using UnityEngine;

namespace Zentenex.Helper.Attributes
{
    public class EnumFlagsAttribute : PropertyAttribute
    {
        public enum StyleFlags
        {
            Button=0,
            Toogle=1
        }

        public GUIStyle Style {get;private set;}
        
        public EnumFlagsAttribute() : base()
        {
        }
        
        public EnumFlagsAttribute(StyleFlags style) : base()
        {
        }
    }
}
