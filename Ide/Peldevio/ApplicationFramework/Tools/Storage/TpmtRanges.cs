namespace Peldevio.ApplicationFramework.Tools.Storage
{
  /// <summary>
  /// Item id ranges of the storage settings page.
  /// </summary>
  public static class TpmtRanges
  {
    /// <summary>
    /// Highest item id when the terminal memory gives no bound: the whole int range.
    /// </summary>
    public const int NotTpmt = int.MaxValue;
  }
}
