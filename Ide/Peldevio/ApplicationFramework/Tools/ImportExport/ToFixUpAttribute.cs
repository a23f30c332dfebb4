using System;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    /// <summary>
    /// Marks an import property whose value is fixed up after the import rather than taken from the file.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class ToFixUpAttribute : Attribute
    {
    }
}
