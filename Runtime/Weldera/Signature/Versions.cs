namespace Weldera.Signature {
  /// <summary>
  /// Alleged versions of Signature
  /// </summary>
  public static class Versions {
    /// <summary>
    /// Strings, not numbers: "2.10" must not be read as 2.1.
    /// </summary>
    public const string Release2 = "2.0";
    public const string Release26 = "2.6";
    public const string Release210 = "2.10";
  }
}
