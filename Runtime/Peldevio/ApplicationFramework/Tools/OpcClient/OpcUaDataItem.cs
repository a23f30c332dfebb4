using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    public class OpcUaDataItem
    {
        /// <summary>
        /// Gets or sets the data item's value.
        /// </summary>
        public VariantValue Value { get; set; }


        /// <summary>
        /// Gets or sets the update rate desired for the tag.
        /// </summary>
        public int UpdateRate { get; set; }

        /// <summary>
        /// Gets or sets whether the tag is active.
        /// </summary>
        public BEACTIVETYPE Active { get; set; }

        /// <summary>
        /// Gets or sets the data item's native data type.
        /// </summary>
        public BEDATATYPE DataType { get; set; }

      

        /// <summary>
        /// Gets or sets whether this data item is offline
        /// </summary>
        public bool IsOffline { get; set; }
    }
}
