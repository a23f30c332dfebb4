using System;

namespace Peldevio.ApplicationFramework.Attributes.CloneStrategy
{
    /// <summary>
    /// Marks a control whose clone keeps the bindings of the original.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class CloneWithBindingsAttribute : Attribute
    {
    }
}
