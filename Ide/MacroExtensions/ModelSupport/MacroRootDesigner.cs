namespace MacroExtensions.ModelSupport
{
  using MacroExtensions.ModelSupport.Private;
  using Peldevio.ApplicationFramework.Controls.Designer;

  /// <summary>
  /// Macro Root Designer
  /// </summary>
  public class MacroRootDesigner : DesignerBase
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="MacroRootDesigner"/> class.
    /// </summary>
    public MacroRootDesigner()
      : base(typeof(MacroDesignerView))
    {
    }
  }
}
