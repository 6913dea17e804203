using System;

namespace UINavigator.Core.UIViewComponents.Attributes
{
    /// <summary>
    /// Marks a member that is called without a reference in code, such as an animation event
    /// handler.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class UsedImplicitlyAttribute : Attribute
    {
    }
}
