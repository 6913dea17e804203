/*
 * Marks fields with a single target string, which is set in the constructor and exposed as a
 * read-only field.
 */
using System;

namespace Assets.Scripts.Helpers
{

    [AttributeUsage(AttributeTargets.Field)]
    public class BindInInspectorAttribute : Attribute
    {
        public readonly string Target;

        public BindInInspectorAttribute(string target)
        {
            Target = target;
        }
    }
}
