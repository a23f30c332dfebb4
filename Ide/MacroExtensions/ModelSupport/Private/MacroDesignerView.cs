namespace MacroExtensions.ModelSupport.Private
{
  using System;
  using System.ComponentModel;
  using System.Windows.Forms.Integration;
  using MacroExtensions.Help;
  using Peldevio.ApplicationFramework.Controls.Designer;
  using Peldevio.ApplicationFramework.Interfaces.Help;

  /// <summary>
  /// Macro Designer View
  /// </summary>
  public class MacroDesignerView : CaptionDesignerViewBase, IAlternativeHelpProvider
  {
    private readonly Lazy<MacroHelpLauncher> helpLauncher;

    #region Constructor
    /// <summary>
    /// MacroDesignerView default Ctor
    /// </summary>
    public MacroDesignerView()
    {
      InitializeComponent();

      // Each view has its own launcher, created only when help is first asked for.
      this.helpLauncher = new Lazy<MacroHelpLauncher>(() => new MacroHelpLauncher());
    }

    /// <summary>
    /// Launches the help.
    /// </summary>
    protected virtual void LaunchHelp()
    {
      this.helpLauncher.Value.LaunchMacroHelp();
    }

    #endregion

    #region Implementation of IAlternativeHelpProvider

    void IAlternativeHelpProvider.LaunchHelp()
    {
      LaunchHelp();
    }

    #endregion
    #region Overrides of Control

    /// <summary>
    /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and its child controls and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing)
    {
      // Only disposes the container when called from Dispose; components is never assigned here,
      // so it stays null.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      // The base call disposes child controls, including the hosted MacroUserControl.
      base.Dispose(disposing);
    }

    #endregion 

    #region Component Designer generated code

    private System.ComponentModel.IContainer components;
    private ElementHost elementHost;
    private MacroUserControl macroUserControl;

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.elementHost = new ElementHost();
      this.macroUserControl = new MacroUserControl();
      this.SuspendLayout();
      //
      // elementHost
      //
      this.elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
      this.elementHost.Location = new System.Drawing.Point(0, 0);
      this.elementHost.Name = "elementHost";
      this.elementHost.Size = new System.Drawing.Size(278, 263);
      this.elementHost.TabIndex = 0;
      this.elementHost.Text = "elementHost";
      this.elementHost.Child = this.macroUserControl;
      // 
      // MacroDesignerView
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.elementHost);
      this.Name = "MacroDesignerView";
      this.Size = new System.Drawing.Size(278, 263);
      this.ResumeLayout(false);
    }
    #endregion
  }
}
