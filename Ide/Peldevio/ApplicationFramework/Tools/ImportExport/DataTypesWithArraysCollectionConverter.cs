using System.ComponentModel;
using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    /// <summary>
    /// Converts an imported data type between its name and its value.
    /// </summary>
    public class DataTypesWithArraysCollectionConverter : EnumConverter
    {
        public DataTypesWithArraysCollectionConverter()
            : base(typeof(BEDATATYPE))
        {
        }
    }
}
