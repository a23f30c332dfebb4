using System;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    /// <summary>
    /// The label an import property is shown with.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class LabelAttribute : Attribute
    {
        public LabelAttribute(string label)
        {
            Label = label;
        }

        public string Label { get; private set; }
    }
}
