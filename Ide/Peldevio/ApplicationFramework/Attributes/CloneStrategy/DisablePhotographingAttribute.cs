using System;

namespace Peldevio.ApplicationFramework.Attributes.CloneStrategy
{
    /// <summary>
    /// Marks a control that the build does not photograph (render to an image) when it clones a screen.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class DisablePhotographingAttribute : Attribute
    {
    }
}
