/*
 * Marker attribute, usable only on classes, carrying no data.
 */
using System;

namespace LunarConsolePlugin
{
    [AttributeUsage(AttributeTargets.Class)]
    public class CVarContainerAttribute : Attribute
    {
        public CVarContainerAttribute()
        {
        }
    }
}
