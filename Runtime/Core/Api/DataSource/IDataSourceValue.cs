using System;

namespace Core.Api.DataSource {
  /// <summary>
  /// Quality of a value
  /// </summary>
  public enum DataQuality {
    /// <summary>
    /// Unknown quality
    /// </summary>
    Unknown,

    /// <summary>
    /// Good quality
    /// </summary>
    Good,

    /// <summary>
    /// Bad quality
    /// </summary>
    Bad,

    /// <summary>
    /// The value may be wrong, e.g. not read from the controller yet
    /// </summary>
    Uncertain,

    /// <summary>
    /// The initial value of a tag, not read from the controller yet
    /// </summary>
    UnknownInitialValue,

    /// <summary>
    /// The value has to be written to the controller again
    /// </summary>
    ResendRequired,

    /// <summary>
    /// No controller is connected
    /// </summary>
    NotConnected,

    /// <summary>
    /// Same as Good
    /// </summary>
    Valid = Good,

    /// <summary>
    /// Same as Bad
    /// </summary>
    BAD = Bad,

    /// <summary>
    /// Same as Uncertain
    /// </summary>
    Doubtful = Uncertain,

    /// <summary>
    /// Same as Unknown: no quality set
    /// </summary>
    NotSet = Unknown
  }

  /// <summary>
  /// Access rights for datasourcevalue
  /// </summary>
  [Flags]
  public enum AccessRights {
    /// <summary>
    /// Not possible to read or write to.
    /// </summary>
    None = 0,

    /// <summary>
    /// Possible to read from.
    /// </summary>
    Read = 1,

    /// <summary>
    /// Possible to write to.
    /// </summary>
    Write = 16,

    /// <summary>
    /// Possible to read from and write to.
    /// </summary>
    ReadWrite = Read | Write,

    /// <summary>
    /// Same as None: no access right of its own given.
    /// </summary>
    NoneAccess = None,

    /// <summary>
    /// Same as Read.
    /// </summary>
    SyncRead = Read,

    /// <summary>
    /// Same as Read: only possible to read from.
    /// </summary>
    Readable = Read,

    /// <summary>
    /// Same as Read: only possible to read from.
    /// </summary>
    ReadOnly = Read,

    /// <summary>
    /// Same as Read (the alarm server's state tags name it so).
    /// </summary>
    READ_ACCESS = Read,

    /// <summary>
    /// The access names the OPC UA node import uses: none, read only, write only, read and write.
    /// </summary>
    NONE = None,
    READ_ONLY = Read,
    WRITE_ONLY = Write,
    READ_WRITE = ReadWrite,

    /// <summary>
    /// Same as Write.
    /// </summary>
    SyncWrite = Write,

    /// <summary>
    /// Writing to it starts an action (with Write).
    /// </summary>
    Invoke = 0x100,

    /// <summary>
    /// Changes of the value are watched (with Read).
    /// </summary>
    Monitored = 0x200,
    /// <summary>
    /// The access level the OPC server browser gives the tags it imports (its own value: no code shows it as another).
    /// </summary>
    ScMonitor = 0x400
  }

  /// <summary>
  /// Interface for datasourcevalue information
  /// </summary>
  /// <remarks>All values (struct or objecttypes) together with access rights and quality</remarks>
  public interface IDataSourceValue {
    /// <summary>
    /// The name of the value, the name is not unique in any way.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// The current value itself
    /// </summary>
    object Value { get; set; }

    /// <summary>
    /// The Type defining the current value
    /// </summary>
    Type DataType { get; }

    /// <summary>
    /// Current quality of the value, Unknown, Good or Bad
    /// </summary>
    DataQuality Quality { get; }

    /// <summary>
    /// Hints on allowed operation such as reading and/or writing of the value
    /// </summary>
    AccessRights AccessRights { get; }

    /// <summary>
    /// Event mechanism that makes it inform the solution when the value changes
    /// </summary>
    event EventHandler<ValueChangedEventArgs> ValueChanged;
  }
} 
