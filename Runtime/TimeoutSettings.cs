/// <summary>
/// Default timeout of 30 seconds, shared as a compile-time constant.
/// </summary>
internal static class TimeoutSettings
{
  public const int DefaultTimeoutSeconds = 30;
}
