using System.Linq;
using Peldevio.ApplicationFramework.Interfaces.Constants;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// The driver file values the brand and product name converter reads, under the names it reads
    /// them by (see <see cref="Serialization.Converters.Controller"/>).
    /// </summary>
    internal partial class DriverFileInfo
    {
        /// <summary>
        /// The driver's format as stored, not narrowed as <see cref="Format"/> narrows it.
        /// </summary>
        public DriverFormat DriverFormat
        {
            get
            {
                System.Enum.TryParse(GetAttributes(DriverFormatAttributeName).FirstOrDefault()?.Value, out DriverFormat format);
                return format;
            }
        }

        public string ProductName => GetAttributes(Serialization.Converters.Controller.ProductName).FirstOrDefault()?.Value;

        public string BrandName => GetAttributes(Serialization.Converters.Controller.BrandName).FirstOrDefault()?.Value;
    }
}
