/*
 * Names one column to sort by and its direction, both fixed at construction; the direction is
 * ascending unless given.
 */
using System.ComponentModel;
namespace Storage.Query
{
	public sealed class SortColumn
	{
		private readonly string columnName;
		private readonly ListSortDirection direction;

		[EditorBrowsable(EditorBrowsableState.Always)]
		public string ColumnName
		{
			get
			{
				return this.columnName;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Always)]
		public ListSortDirection Direction
		{
			get
			{
				return this.direction;
			}
		}

		/// <summary>
		/// Neither value is checked, so a null column name is accepted.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Always)]
		public SortColumn(string columnName, ListSortDirection direction = ListSortDirection.Ascending)
		{
			this.columnName = columnName;
			this.direction = direction;
		}
	}
}
