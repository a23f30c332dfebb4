using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Controls.Help;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace MacroExtensions.Help
{
  /// <summary>
  /// Launches Macro Extensions Help
  /// </summary>
  public class MacroHelpLauncher : HelpLauncher
  {
    private readonly string helpFilePath;

    /// <summary>
    /// Initializes a new instance of the <see cref="MacroHelpLauncher"/> class.
    /// </summary>
    public MacroHelpLauncher()
    {
      // Resolved against the application's startup folder, not this assembly's folder, and fixed
      // at construction.
      this.helpFilePath =
        Path.Combine(Application.StartupPath, @"Help\" + TextsIde.MacroHelpFileName);
    }

    /// <summary>
    /// Launches the macro help.
    /// </summary>
    public void LaunchMacroHelp()
    {
      // A missing help file does nothing, with no message shown.
      if (!File.Exists( this.helpFilePath))
      {
        return;
      }

      string extension = Path.GetExtension( this.helpFilePath);

      // Only ".chm" and ".html" are handled; ".htm" or any other extension is silently ignored.
      switch (extension?.ToLower())
      {
        case ".chm":
          LaunchChmFile();
          break;
        case ".html":
          LaunchHtmHelpViewer();
          break;
      }
    }

    /// <summary>
    /// Launches the CHM help viewer in a process where F1 will not work
    /// </summary>
    private void LaunchChmFile()
    {
      try
      {
#pragma warning disable 168
        // Opens the file with its shell-associated program; the returned process is not used.
        Process process = Process.Start(this.helpFilePath);
#pragma warning restore 168
      }
      catch (Exception)
      {
        // The error text shown is the general user guide message, reused here for macro help.
        ServiceContainerCF.GetService<IMessageBoxServiceIde>().Show(
          string.Format(TextsIde.AnErrorOccuredWhileOpeningThePDF, TextsIde.UsersGuide), TextsIde.Error,
          PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);
      }
    }

    /// <summary>
    /// Launches the htm help file in the Help Viewer Form
    /// F1 will work in this application
    /// </summary>
    private void LaunchHtmHelpViewer()
    {
      System.Windows.Forms.Help.ShowHelp(HostingHelpForm, this.helpFilePath, HelpNavigator.TableOfContents);
      // The handler is added again on every launch, so repeated launches attach it several times.
      HostingHelpForm.FormClosed += OnHelpFormClosed;
    }
  }

}
