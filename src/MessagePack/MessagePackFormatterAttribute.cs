/*
 * Names a formatter type for the annotated class, struct, enum, interface, field or property, at
 * most once per target. The single-argument constructor leaves Arguments null, while the params
 * overload stores the extra arguments as given, so readers must handle both a null and a filled
 * Arguments.
 */
using System;

namespace MessagePack
{
    /// <summary>
    /// Specify Serialize/Deserialize using formatterType.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Struct |
        AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Interface,
        AllowMultiple = false,
        Inherited = true)
    ]
    public class MessagePackFormatterAttribute : Attribute
    {
        public MessagePackFormatterAttribute(Type formatterType)
        {
            this.FormatterType = formatterType;
        }

        public MessagePackFormatterAttribute(Type formatterType, params object[] arguments)
        {
            this.FormatterType = formatterType;
            this.Arguments = arguments;
        }

        public Type FormatterType { get; private set; }

        public object[] Arguments { get; private set; }
    }
}
