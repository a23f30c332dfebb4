namespace Core.Api.DI.PlatformFactory {
  /// <summary>
  /// Flags of a platform factory export.
  /// </summary>
  public enum PlatformFactoryFlags {
    /// <summary>
    /// No flags.
    /// </summary>
    None = 0
  }
}
