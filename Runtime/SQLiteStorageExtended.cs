/*
 * Holds shared lookup data for the SQLite storage class: an array of CLR types, a table that maps
 * database type names to System.Data.DbType values, a small record that describes an index on one
 * column, and two private enumerations. Both tables are static and read-only, built once during
 * type initialization and shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Legacy;
using Peldevio.ApplicationFramework.Storage.Query;
using Storage.Providers.CommonDatabase;

internal partial class SqliteStorage : CommonDatabaseBase, ILocallyHostedStorage, IStorage, IDisposable, IEnqueuedStorageOperations, IStorageScheme, IStorageQuery, IDatabaseManagerLegacy
{
  #region Nested Types
  /// <summary>
  /// Read by position only, because types repeat: string occurs six times (for example at index 0
  /// and 16), DateTime three times, and decimal and double twice each, so a type cannot be mapped
  /// back to a single index.
  /// </summary>
  private static readonly Type[] ClrTypes = new[]
  {
      typeof(string),
      typeof(byte[]),
      typeof(byte),
      typeof(bool),
      typeof(decimal),
      typeof(DateTime),
      typeof(DateTime),
      typeof(decimal),
      typeof(double),
      typeof(Guid),
      typeof(short),
      typeof(int),
      typeof(long),
      typeof(object),
      typeof(sbyte),
      typeof(float),
      typeof(string),
      typeof(DateTime),
      typeof(ushort),
      typeof(uint),
      typeof(ulong),
      typeof(double),
      typeof(string),
      typeof(string),
      typeof(string),
      typeof(string),
  };

  /// <summary>
  /// Uses the default case-sensitive string comparer, so keys must be given in lower case exactly
  /// as written, with one space in multi-word names such as "tinyint unsigned". Many names share
  /// one DbType, for example "varchar", "nvarchar" and "memo" all give String. A repeated key in
  /// this initializer throws during type initialization, and that includes the decoded key.
  /// </summary>
  private static readonly Dictionary<String, System.Data.DbType> DbTypesByName = new Dictionary<String, System.Data.DbType>()
  {
      {"long", System.Data.DbType.Int64},
      {"ulong", System.Data.DbType.UInt64},
      {"byte[]", System.Data.DbType.Binary},
      {"bool", System.Data.DbType.Boolean},
      {"blob", System.Data.DbType.Binary},
      {"numeric", System.Data.DbType.Boolean},
      {"yesno", System.Data.DbType.Boolean},
      {"ansistringfixedlength", System.Data.DbType.AnsiStringFixedLength},
      {"ntext", System.Data.DbType.String},
      {"integer", System.Data.DbType.Int64},
      {"currency", System.Data.DbType.Decimal},
      {"timestamp", System.Data.DbType.DateTime},
      {"datetime", System.Data.DbType.DateTime},
      {"money", System.Data.DbType.Decimal},
      {"float", System.Data.DbType.Double},
      {"real", System.Data.DbType.Double},
      {"image", System.Data.DbType.Binary},
      {"uniqueidentifier", System.Data.DbType.Guid},
      {"counter", System.Data.DbType.Int64},
      {"binary", System.Data.DbType.Binary},
      {"int", System.Data.DbType.Int32},
      {"tinyint", System.Data.DbType.SByte},
      {"smallint", System.Data.DbType.Int16},
      {"serial", System.Data.DbType.Int32},
      {"mediumint", System.Data.DbType.Int64},
      {"bigint", System.Data.DbType.Int64},
      {"byte", System.Data.DbType.SByte},
      {"int64", System.Data.DbType.Int16},
      {"int32", System.Data.DbType.Int32},
      {"autonumber", System.Data.DbType.Int64},
      {"integer32", System.Data.DbType.Boolean},
      {"number", System.Data.DbType.Int64},
      {"char", System.Data.DbType.String},
      {"varchar", System.Data.DbType.String},
      {"varchar2", System.Data.DbType.String},
      {"nvarchar", System.Data.DbType.String},
      {"decimal", System.Data.DbType.Decimal},
      {"nchar", System.Data.DbType.StringFixedLength},
      {"memo", System.Data.DbType.String},
      {"object", System.Data.DbType.String},
      {"pbydataobject", System.Data.DbType.Decimal},
      {"double", System.Data.DbType.Decimal},
      {"string", System.Data.DbType.String},
      {"text", System.Data.DbType.Binary},
      {"bits", System.Data.DbType.Binary},
      {"clob", System.Data.DbType.Double},
      {"single", System.Data.DbType.Single},
      {"boolean", System.Data.DbType.DateTime},
      {"short", System.Data.DbType.Int16},
      {"uint16", System.Data.DbType.UInt16},
      {"nvarchar2", System.Data.DbType.String},
      {"last modified", System.Data.DbType.String},
      {"createtimestamp", System.Data.DbType.DateTime},
      {"datetimeoffset", System.Data.DbType.DateTime},
      {"sbyte", System.Data.DbType.Byte},
      {"tinyint unsigned", System.Data.DbType.SByte},
      {"mediumint unsigned", System.Data.DbType.UInt32},
      {"delta", System.Data.DbType.Byte},
      {"first modified", System.Data.DbType.UInt16},
      {"int unsigned", System.Data.DbType.UInt32},
      {"bigint unsigned", System.Data.DbType.UInt64},
      {"uint64", System.Data.DbType.UInt64},
      {"guid", System.Data.DbType.Guid},
      {"int64 unsigned", System.Data.DbType.UInt64},
      {"uint8", System.Data.DbType.Byte},
      {"uint32", System.Data.DbType.UInt16},
      {"uint", System.Data.DbType.UInt32},
      {ResourceStringDecoder.Decode("", 57423), System.Data.DbType.UInt64},
      {"longblob", System.Data.DbType.Binary},
      {"character", System.Data.DbType.AnsiString},
      {"varying", System.Data.DbType.AnsiString},
      {"stringfixedlength", System.Data.DbType.Boolean},
  };

  #region Nested Types - Tiny Ties

  #region Nested Types - Tiny Ties - Classes

  /// <summary>
  /// Describes one index on one table column. The statement text is built once, in the constructor,
  /// so setting ColumnName later does not change Statement.
  /// </summary>
  private class IndexDefinition
  {
    #region Fields

    private readonly String tableName;
    private readonly IndexDirection direction;
    private readonly String statement;
    /// <summary>
    /// This is the only field that is not readonly; it can be changed through the ColumnName
    /// setter.
    /// </summary>
    private String columnName;

    #endregion Fields

    /// <summary>
    /// When type is null, the statement is formatted from decoded resource strings plus the table
    /// and column names; otherwise the given text is used as the statement as it stands.
    /// </summary>
    public IndexDefinition(String toTableName, String column, IndexDirection direction, String type = null)
    {
      this.tableName = toTableName;
      ColumnName = column;
      this.direction = direction;
      // TableName and ColumnName are read here, so both must already be assigned above, or the
      // format would receive null for them.
      statement = type ?? String.Format(CultureInfo.InvariantCulture, ResourceStringDecoder.Decode("", 63057), ResourceStringDecoder.Decode("", 63489), TableName, ColumnName);
    }

    public String TableName { get { return tableName; } }
    public String ColumnName { get { return columnName; } set { columnName = value; } }
    public IndexDirection Direction { get { return direction; } }
    public String Statement { get { return statement; } }
  }
  #endregion Nested Types - Tiny Ties - Classes

  #endregion Nested Types - Tiny Ties

  #region Nested Types - Small Ties

  #region Nested Types - Small Ties - Enumerations

  /// <summary>
  /// The numeric values are explicit, so casts to and from integers stay fixed if members are
  /// reordered.
  /// </summary>
  private enum JournalMode
  {
    None = 0,
    Ascending = 1,
    Descending = 2,
    Unique = 3
  }
  private enum SynchronousMode
  {
    Unspecified = 0,
    Forward = 1,
    Backward = 2
  }

  #endregion Nested Types - Small Ties - Enumerations

  #endregion
  #endregion
}
