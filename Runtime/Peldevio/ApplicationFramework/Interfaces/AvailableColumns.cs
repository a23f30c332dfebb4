using System;
using System.Linq;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Contains information about the columns from any data base table.
    /// </summary>
    public class AvailableColumns
    {
        #region Constructors

        /// <summary>
        /// An empty constructor lets column descriptions be built with object initializers.
        /// </summary>
        public AvailableColumns()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// The name of the columns from a data base table.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The data type of the columns from a data base table.
        /// </summary>
        public Type DataType { get; set; }

        #endregion
    }
}
