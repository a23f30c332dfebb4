namespace Peldevio.ApplicationFramework.Tools.Screen.Alias
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Interop.DataSource;

    /// <summary>
    /// The data types an alias definition can take, as the type names AliasDefinition.DataType holds.
    /// </summary>
    internal static class AliasDataTypeHelper
    {
        /// <summary>
        /// System.Object (a definition's default) followed by the types tags can have.
        /// </summary>
        internal static IEnumerable<string> GetDefaultTypeNames()
        {
            var tagTypes = Enum.GetValues(typeof(BEDATATYPE)).Cast<BEDATATYPE>().Select(dataType => dataType.ConvertFromBEDATATYPE().ToString());
            return new[] { typeof(object).FullName }.Concat(tagTypes).Distinct();
        }
    }
}
