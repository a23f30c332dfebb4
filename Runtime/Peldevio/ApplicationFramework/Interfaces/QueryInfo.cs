using System.ComponentModel;
using System.Linq;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Contains information about a SQL query.
    /// </summary>
    public class QueryInfo
    {
        /// <summary>
        /// The name of the table you get the information from.
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// The name of the column you want to sort the result by.
        /// </summary>
        public string SortColumn { get; set; }

        /// <summary>
        /// The direction in which you want to sort the result.
        /// </summary>
        public ListSortDirection SortDirection { get; set; }

        /// <summary>
        /// A filter that will be applied to the query. 
        /// </summary>
        public string WhereClause { get; set; }
    }
}
