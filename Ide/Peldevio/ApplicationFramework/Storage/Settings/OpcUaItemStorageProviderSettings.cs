namespace Peldevio.ApplicationFramework.Storage.Settings
{
  /// <summary>
  /// Settings of the OPC UA item storage provider that the storage settings page reads.
  /// </summary>
  public static class OpcUaItemStorageProviderSettings
  {
    /// <summary>
    /// Divider of the terminal memory size that gives the highest item id (a memory size of 1000
    /// with a divider of 4 gives an upper bound of 250).
    /// </summary>
    public const int DynamicDividerIndex = 4;
  }
}
