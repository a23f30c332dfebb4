/*
 * A settable description of one table column, which providers take in collections to estimate row
 * and table sizes.
 */
using System;

namespace Peldevio.ApplicationFramework.Storage.Common
{
	public interface IStorageColumnType
	{
		string Name { get; set; }
		Type DataType { get; set; }
		string TypeName { get; set; }
		bool IsPrimaryKey { get; set; }
		bool IsAutoIncrement { get; set; }
		IndexDirection IndexDirection { get; set; }
	}
}
