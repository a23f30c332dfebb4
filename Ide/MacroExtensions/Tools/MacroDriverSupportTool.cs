namespace MacroExtensions.Tools
{
  using Core.Api.DI;
  using MacroExtensions.Interfaces;
  using MacroExtensions.Macro;
  using Peldevio.ApplicationFramework.Tools;

  /// <summary>
  /// Macro Driver Support Tool
  /// </summary>
  [PeldevioTool]
  public class MacroDriverSupportTool : ToolBaseIde
  {
    #region Overrides of ToolBase

    /// <summary>
    /// Registers any services offered by this <see cref="T:Core.Api.Tools.ITool" />.
    /// </summary>
    protected override void RegisterServices()
    {
      // Base registrations run first so this tool only adds to them.
      base.RegisterServices();

      var macroDriverSupport = new MacroDriverSuppport();

      // Registered against the interface so other tools, such as MacroTool, can resolve it through
      // GetServiceLazy.
      this.RegisterService<IMacroDriverSuppport>(macroDriverSupport);
    }

    #endregion
  }
}
