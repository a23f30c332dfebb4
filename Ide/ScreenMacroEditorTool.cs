using Core.Api.DI;
using Core.Api.Feature;
using Core.Api.Tools;
using Core.Api.Utilities;
using Core.Utilities.Assertion;
using MacroExtensions.Feature;
using MacroExtensions.Macro.Screen;
using MacroExtensions.Tools;
using Peldevio.ApplicationFramework.Tools;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign;

/// <summary>
/// Registers the macro editor for screens
/// </summary>
[PeldevioTool]
[DependentUpon(new[] { typeof(MacroTool) })]
internal class ScreenMacroEditorTool : ToolBaseIde
{
  // Both services are resolved lazily, so nothing is looked up until Init runs.
  private readonly ILazy<IEditorProvider> editorProvider;
  private readonly ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde;

  /// <summary>
  /// Initializes a new instance of the <see cref="ScreenMacroEditorTool"/> class.
  /// </summary>
  public ScreenMacroEditorTool()
    : this(GetServiceLazy<IEditorProvider>(), GetServiceLazy<IFeatureSecurityServiceIde>())
  {
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="ScreenMacroEditorTool"/> class.
  /// </summary>
  /// <param name="editorProvider"></param>
  /// <param name="featureSecurityServiceIde"></param>
  public ScreenMacroEditorTool(ILazy<IEditorProvider> editorProvider, ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde)
  {
    Assert.IsNotNull(editorProvider);
    Assert.IsNotNull(featureSecurityServiceIde);

    this.editorProvider = editorProvider;
    this.featureSecurityServiceIde = featureSecurityServiceIde;
  }

  /// <summary>
  /// Inits this instance.
  /// </summary>
  protected override void Init()
  {
    base.Init();

    // The screen macro tab is only registered when the macro feature is activated; otherwise
    // screens show no macro editor.
    if (featureSecurityServiceIde.Value.IsActivated<MacroFeature>())
    {
      RegisterEditors();
    }
  }

  private void RegisterEditors()
  {
    RegisterScreenMacroEditor();
  }

  private void RegisterScreenMacroEditor()
  {
    // Adds a tab at position 1 on every screen designer, and each host gets its own
    // ScreenMacroEditorHolder.
    editorProvider.Value.RegisterEditor<ScreenRootDesigner>(
      new PositioningInfo(EditorType.Tab, 1),
      host => new ScreenMacroEditorHolder(host));
  }
}
