using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Marks a control that gets a hot spot adorner in the screen editor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class HotSpotAttribute : Attribute
    {
        /// <summary>
        /// Gets or sets the assembly-qualified name of the adorner type; empty for the default adorner.
        /// </summary>
        public string AdornerTypeString { get; set; }
    }
}
