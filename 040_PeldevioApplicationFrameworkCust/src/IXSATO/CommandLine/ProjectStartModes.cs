namespace Peldevio.ApplicationFramework.CustomerExtensions.IXSATO.CommandLine
{
  /// <summary>
  /// How the IDE was asked to start a project, as IXSATOCommandLineParser.ProjectStartMode reads it
  /// from the command line switches.
  /// </summary>
  internal enum ProjectStartModes
  {
    Off,
    Standard,
    SmartController,
    Multiport,
    Compact
  }
}
