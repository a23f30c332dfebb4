using System;

namespace Core.Api.DataSource {
  /// <summary>
  /// Event args used by all Datasource-applied objects in the Core-framework.
  /// </summary>
  public sealed class ValueChangedEventArgs : EventArgs {
    /// <summary>
    /// The constructed value (used to send a value to other applied objects with datasourcehandling-functionality)
    /// </summary>
    public ValueChangedEventArgs(object value) {
      // Null is a valid value.
      Value = value;
    }

    public object Value { get; private set; }
  }
}
