namespace Peldevio.ApplicationFramework.CustomerExtensions.IXSATO.CommandLine
{
  /// <summary>
  /// How the IDE was asked to start a project, as IXSATOCommandLineParser.ProjectStartMode (and, for the
  /// welcome screen, StartMode) reads it
  /// from the command line switches.
  /// </summary>
  internal enum ProjectStartModes
  {
    Off,
    Standard,
    SmartController,
    Multiport,
    Compact,
    // The starts the brand tool and the welcome screen read (own names and values: no code shows them).
    CreateNewProject = 5,
    NewProject = 6,
    ExistingProject = 7,
    ImportedProject = 8,
    UploadToTarget = 9
  }
}
