/*
 * Fills the WPF control with two WinForms macro editors, one for the initial macro name and one
 * for the background macro name, each in its own Windows Forms host. Help requests from the host
 * framework reach a help launcher that is created on first use.
 */
using System;
using System.Windows.Controls;

namespace MacroExtensions.ModelSupport
{
  using System.Resources;
  using Resources;
  using System.Windows;
  using MacroExtensions.Help;
  using Peldevio.ApplicationFramework.Interfaces.Help;
  using MacroExtensions.Macro;

  /// <summary>
  /// Interaction logic for MacroUserControl.xaml
  /// </summary>
  public partial class MacroUserControl : UserControl, IAlternativeHelpProvider
  {
    private readonly Lazy<MacroHelpLauncher> helpLauncher;

    /// <summary>
    /// Initializes a new instance of the <see cref="MacroUserControl"/> class.
    /// </summary>
    public MacroUserControl()
    {
      this.InitializeComponent();

      CreateMacroEditors();

      // The launcher, and with it the help file path, is built only on the first help request.
      // Later requests reuse that same instance.
      this.helpLauncher = new Lazy<MacroHelpLauncher>(() => new MacroHelpLauncher());
    }

    /// <summary>
    /// Launches the help.
    /// </summary>
    protected virtual void LaunchHelp()
    {
      this.helpLauncher.Value.LaunchMacroHelp();
    }

    #region Implementation of IAlternativeHelpProvider

    /// <summary>
    /// The explicit interface member forwards to the virtual method, so a subclass can change help
    /// behaviour by overriding LaunchHelp.
    /// </summary>
    void IAlternativeHelpProvider.LaunchHelp()
    {
      LaunchHelp();
    }

    #endregion

    #region Macro Editor

    void CreateMacroEditors()
    {
      var macroEditorInitial = new MacroEditorForm(MacroEditorForm.InitialMacroName);
      windowsFormsHostInitial.Child = macroEditorInitial;

      var macroEditorBackground = new MacroEditorForm(MacroEditorForm.BackgroundMacroName);
      windowsFormsHostBackground.Child = macroEditorBackground;
    }
    #endregion
  }
}
