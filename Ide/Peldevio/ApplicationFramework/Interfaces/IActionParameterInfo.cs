using System;
namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Represents method parameter information that can be used within a script.
    /// </summary>
    public interface IActionParameterInfo
    {
        object Value { get; set; }
        string ParameterName { get; set; }
        string ParameterTypeAlias { get; }
        /// <summary>
        /// Nullable; null means the parameter has no fixed position.
        /// </summary>
        int? Position { get; }
        string TagName { get; set; }
        Type ParameterType { get; set; }
    }
}
