using System;

namespace Peldevio.ApplicationFramework.Attributes.CloneStrategy
{
    /// <summary>
    /// Marks a control that is cloned through its XAML.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class CloneXamlAttribute : Attribute
    {
    }
}
