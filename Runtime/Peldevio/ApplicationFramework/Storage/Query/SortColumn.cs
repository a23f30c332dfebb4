using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Storage.Query
{
    /// <summary>
    /// Represents a column to sort by together with its sort direction.
    /// </summary>
    [SuppressMessage("Gendarme.Rules.Smells", "AvoidLackOfCohesionOfMethodsRule", Justification = "This class is provides backward compatibility for SortDefinition class being pulled from ApplicationFramework. Since it's not refactorable we suppress this warning")]
    public sealed class SortColumn
    {
        /// <summary>
        /// Both fields are set once in the constructor and cannot change afterwards, so a
        /// SortColumn can be shared between queries.
        /// </summary>
        private string columnName;
        private ListSortDirection direction;

        /// <summary>
        /// Gets the name of the column to sort.
        /// </summary>
        /// <value>The name of the column.</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public string ColumnName
        {
            get { return columnName; }
            private set { columnName = value; }
        }

        /// <summary>
        /// Gets the direction to sort.
        /// </summary>
        /// <value>The sort direction.</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public ListSortDirection Direction
        {
            get { return direction; }
            private set { direction = value; }
        }

        /// <summary>
        /// Creates a SortColumn instance.
        /// </summary>
        /// <param name="columnName">The name of the column being sorted.</param>
        /// <param name="direction">The sort direction.</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public SortColumn(string columnName, ListSortDirection direction = ListSortDirection.Ascending)
        {
            // With no direction given, the sort is ascending.
            ColumnName = columnName;
            Direction = direction;
        }
    }
}
