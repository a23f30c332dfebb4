using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Storage.Common
{
	/// <summary>
	/// Defines the interface needed to store an object.
	/// </summary>
	public interface IStorableItem
	{
		#region Properties

		/// <summary>
		/// Gets the name of the table where this item should be stored.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Always )]
		string TableName { get; }

		/// <summary>
		/// Gets the value of the primary key column field.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Always )]
		object PrimaryKey { get; }

		#endregion
	}
}
