/*
 * Reads start switches from the command-line service and turns them into start modes, names,
 * folders, a terminal and a new-project wizard settings service. Every property queries the
 * command-line service again on each read, so nothing is cached and values follow the switches as
 * they are at that moment. Path switches go through two helpers: one returns the name of the
 * path's parent folder, the other the full path of the folder above that. Both return an empty
 * string for a null or empty path. GetCreateNewProjectWizardSettingsService picks a settings
 * service by ProjectStartMode, building one from these properties for smart controller and
 * multiport starts.
 */
using Core.Api;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.CustomerExtensions.IXSATO.DialogSettings;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.IO;
using System.Linq;

namespace Peldevio.ApplicationFramework.CustomerExtensions.IXSATO.CommandLine
{
  internal class IXSATOCommandLineParser
  {
    private readonly ICommandLineService m_CommandLineService;
    /// <summary>
    /// Passed unresolved to each wizard settings service the parser builds; the parser itself never
    /// reads its Value.
    /// </summary>
    private readonly ILazy<IControllerManagerService> m_ControllerManagerService;
    /// <summary>
    /// Used only by Terminal to look up the terminal named on the command line.
    /// </summary>
    private readonly ITerminalManagerService m_TerminalManagerService;

    internal IXSATOCommandLineParser(ICommandLineService commandLineService,
                                  ILazy<IControllerManagerService> controllerManagerService,
                                  ITerminalManagerService terminalManagerService)
    {
      m_CommandLineService = commandLineService;
      m_ControllerManagerService = controllerManagerService;
      m_TerminalManagerService = terminalManagerService;
    }

    /// <summary>
    /// Standard, Compact and Off have no case here, so they fall back to the settings service
    /// registered in the container. Only SmartController and Multiport get a service built from the
    /// command line.
    /// </summary>
    internal ICreateNewProjectWizardSettingsService GetCreateNewProjectWizardSettingsService()
    {
      switch (ProjectStartMode)
      {
        case ProjectStartModes.Multiport:
          return CreateMultiportProjectWizardSettingsService();
        case ProjectStartModes.SmartController:
          return CreateSmartControllerProjectWizardSettings();
      }

      return ServiceContainerCF.GetService<ICreateNewProjectWizardSettingsService>();
    }

    /// <summary>
    /// Switches are tested in a fixed order and the first match wins, so a command line with both
    /// the standard and smart controller switches gives Standard. Multiport needs both the
    /// multiport and the Siemens TIA switch; the multiport switch alone falls through to the
    /// Compact check and may end in Off.
    /// </summary>
    internal ProjectStartModes ProjectStartMode
    {
      get
      {
        if (m_CommandLineService.CheckSwitch(IXSATOCommandLineSwitches.CreateStandardProject))
          return ProjectStartModes.Standard;
        if (m_CommandLineService.CheckSwitch(IXSATOCommandLineSwitches.CreateSmartControllerProject))
          return ProjectStartModes.SmartController;
        if (m_CommandLineService.CheckSwitch(IXSATOCommandLineSwitches.CreateMultiportProject) &&
            m_CommandLineService.CheckSwitch(IXSATOCommandLineSwitches.CreateSiemensTia))
          return ProjectStartModes.Multiport;
        if (m_CommandLineService.CheckSwitch(IXSATOCommandLineSwitches.CreateCompactProject))
          return ProjectStartModes.Compact;
        return ProjectStartModes.Off;
      }
    }

    internal string ProjectTargetName
    {
      get { return m_CommandLineService.GetSwitchArgumentParameter(IXSATOCommandLineSwitches.ProjectTarget); }
    }

    internal string TerminalName
    {
      get { return m_CommandLineService.GetSwitchArgumentParameter(IXSATOCommandLineSwitches.TerminalTarget); }
    }

    /// <summary>
    /// Reads the same switch as ProjectName, but returns the folder two levels above the given path
    /// rather than the name of its parent.
    /// </summary>
    internal string ProjectFolder
    {
      get { return GetProjectWorkspacePath(m_CommandLineService.GetSwitchArgumentParameter(IXSATOCommandLineSwitches.ProjectFolder)); }
    }

    internal string ProjectName
    {
      get { return GetParentFolderName(m_CommandLineService.GetSwitchArgumentParameter(IXSATOCommandLineSwitches.ProjectFolder)); }
    }

    internal string ProjectDocumentationPath
    {
      get { return m_CommandLineService.GetSwitchArgumentParameter(IXSATOCommandLineSwitches.ProjectDocumentation); }
    }

    /// <summary>
    /// MultiportFolder and MultiportName split the multiport switch the same way ProjectFolder and
    /// ProjectName split theirs.
    /// </summary>
    internal string MultiportFolder
    {
      get { return GetProjectWorkspacePath(m_CommandLineService.GetSwitchArgumentParameter(IXSATOCommandLineSwitches.MultiportFolder)); }
    }

    internal string MultiportName
    {
      get { return GetParentFolderName(m_CommandLineService.GetSwitchArgumentParameter(IXSATOCommandLineSwitches.MultiportFolder)); }
    }

    /// <summary>
    /// The start the welcome screen acts on, from the brand's start switches: the first one given
    /// wins (open, new, load from target, import); none gives Off, which the welcome screen reports
    /// as no arguments.
    /// </summary>
    internal ProjectStartModes StartMode
    {
      get
      {
        // The welcome screen opens ProjectPath in its NewProject case and runs the new project
        // wizard for NewProjectName in its ExistingProject case, so each switch leads to the case
        // that does what the switch names.
        if (m_CommandLineService.CheckSwitch(IXSATOCommandLineSwitches.OPEN_PROJECT))
          return ProjectStartModes.NewProject;
        if (m_CommandLineService.CheckSwitch(IXSATOCommandLineSwitches.CREATE_NEW_PROJECT))
          return ProjectStartModes.ExistingProject;
        if (m_CommandLineService.CheckSwitch(IXSATOCommandLineSwitches.LOAD_FROM_TARGET))
          return ProjectStartModes.UploadToTarget;
        if (m_CommandLineService.CheckSwitch(IXSATOCommandLineSwitches.IMPORT))
          return ProjectStartModes.ImportedProject;
        return ProjectStartModes.Off;
      }
    }

    internal string ProjectPath
    {
      get { return m_CommandLineService.GetSwitchArgumentParameter(IXSATOCommandLineSwitches.OPEN_PROJECT); }
    }

    internal string NewProjectFilePath
    {
      get { return m_CommandLineService.GetSwitchArgumentParameter(IXSATOCommandLineSwitches.CREATE_NEW_PROJECT); }
    }

    internal string NewProjectName
    {
      // Like ProjectName: the project's folder, "C:\Work\Demo\Demo.peldevio" gives "Demo".
      get { return GetParentFolderName(NewProjectFilePath); }
    }

    /// <summary>
    /// Two folders above the new project file: C:\Work\Demo\Demo.peldevio gives C:\Work, alongside
    /// NewProjectName "Demo".
    /// </summary>
    internal string ProjectWorkspace
    {
      get { return GetProjectWorkspacePath(NewProjectFilePath); }
    }

    internal string ImportProjectFilePath
    {
      get { return m_CommandLineService.GetSwitchArgumentParameter(IXSATOCommandLineSwitches.IMPORT); }
    }

    /// <summary>
    /// Name and workspace for an import come from the DESTINATION switch, not from
    /// ImportProjectFilePath, so the imported project is named after the destination's parent
    /// folder.
    /// </summary>
    internal string ImportProjectName
    {
      get { return GetParentFolderName(m_CommandLineService.GetSwitchArgumentParameter(IXSATOCommandLineSwitches.DESTINATION)); }
    }

    internal string ImportProjectWorkspace
    {
      get { return GetProjectWorkspacePath(m_CommandLineService.GetSwitchArgumentParameter(IXSATOCommandLineSwitches.DESTINATION)); }
    }

    private ITerminal Terminal
    {
      get
      {
        string terminalName = m_CommandLineService.GetSwitchArgumentParameter(IXSATOCommandLineSwitches.TerminalTarget);

        // An empty or absent switch value returns null without querying the terminal manager.
        if (string.IsNullOrEmpty(terminalName))
          return null;

        // Matches names case-insensitively under the invariant culture and returns the first
        // match, or null when no terminal has that name.
        return m_TerminalManagerService.GetTerminalList(false).Where(t => t.Name.Equals(terminalName, StringComparison.InvariantCultureIgnoreCase))
                                       .FirstOrDefault();
      }
    }

    /// <summary>
    /// Directory.GetParent throws ArgumentNullException, a subclass of ArgumentException, for null
    /// and ArgumentException for an empty path, so either one yields an empty string instead of an
    /// exception.
    /// </summary>
    private string GetParentFolderName(string writeablePath)
    {
      try
      {
        return Directory.GetParent(writeablePath).Name;
      }
      catch (ArgumentException)
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Example: C:\Work\Demo\Demo.peldevio has parent C:\Work\Demo, whose parent C:\Work is
    /// returned. For C:\Demo.peldevio the parent C:\ has no parent, so the method throws
    /// ArgumentException itself and ends with the same empty string as a null or empty path.
    /// </summary>
    private string GetProjectWorkspacePath(string writeablePath)
    {
      try
      {
        if (Directory.GetParent(writeablePath).Parent == null)
          throw new ArgumentException();

        return Directory.GetParent(writeablePath).Parent.FullName;
      }
      catch (ArgumentException)
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Takes name and folder from the ProjectFolder switch and turns location selection off;
    /// Terminal is looked up again on each call.
    /// </summary>
    private ICreateNewProjectWizardSettingsService CreateSmartControllerProjectWizardSettings()
    {
      return new IXSATOCreateNewProjectWizardSettingsService(ProjectName, 
                                                          ProjectFolder,
                                                          string.Empty,
                                                          ProjectDocumentationPath,
                                                          Terminal,
                                                          isSelectLocationAvailable: false, 
                                                          m_ControllerManagerService);
    }

    /// <summary>
    /// Same arguments as the smart controller settings, except that name and folder come from the
    /// multiport switch and location selection is available.
    /// </summary>
    private ICreateNewProjectWizardSettingsService CreateMultiportProjectWizardSettingsService()
    {
      return new IXSATOCreateNewProjectWizardSettingsService(MultiportName,
                                                          MultiportFolder,
                                                          string.Empty,
                                                          ProjectDocumentationPath,
                                                          Terminal,
                                                          isSelectLocationAvailable: true,
                                                          m_ControllerManagerService);
    }
  }
}
