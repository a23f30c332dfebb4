namespace Peldevio.ApplicationFramework.Tools.Terminal.Validation
{
  using Peldevio.ApplicationFramework.Common.Constants;

  /// <summary>
  /// Names of the global objects the terminal limitation validators look up.
  /// </summary>
  internal static class Names
  {
    internal static class ObjectNames
    {
      /// <summary>The alarm server's reference name.</summary>
      public const string AlarmServerObjectName = ApplicationConstantsCF.AlarmServerReferenceName;

      /// <summary>No code names a historical alarm server object: the member's own name.</summary>
      public const string HistoricalAlarmServerObjectName = "HistoricalAlarmServerObjectName";

      /// <summary>No code names an industrial global controller object: the member's own name.</summary>
      public const string IndustrialGlobalControllerObject = "IndustrialGlobalControllerObject";
    }
  }
}
