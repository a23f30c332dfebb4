/*
 * A design-time tool, exported as an ITool, that registers the macro action service interface as
 * an action type with the action service. It does this during initialization and only when the
 * macro feature is activated.
 */
using Core.Api.DI;
using Core.Api.Feature;
using Core.Api.Utilities;
using MacroExtensions.Interface;

namespace MacroExtensions.Tools
{
  using System;
  using Core.Api.Tools;
  using Core.Api.Service;
  using System.ComponentModel.Composition;
  using Peldevio.ApplicationFramework.Interfaces;
  using Peldevio.ApplicationFramework.Tools;
  using MacroExtensions.Feature;

  ///<summary>
  ///Macro Action Design Tool
  /// </summary>
  [Export(typeof(ITool))]
  public class MacroActionDesignTool : ToolBaseIde
  {
    readonly ILazy<IActionService> actionService;

    #region Constructor

    /// <summary>
    /// MacroActionDesignTool default Ctor
    /// </summary>
    
    public MacroActionDesignTool()
      : this(GetServiceLazy<IActionService>())
    {
    }

    /// <summary>
    /// The action service is held lazily, so it is resolved only in Init, after the activation
    /// check passes.
    /// </summary>
    private MacroActionDesignTool(ILazy<IActionService> actionService)
    {
      this.actionService = actionService;
      Name = GetType().Name;
    }

    #endregion

    #region ToolBaseIde

    /// <summary>
    /// Registers the macro action type when the macro feature is activated
    /// </summary>
    protected override void Init()
    {
      base.Init();
      // The feature check runs after base initialization. When the feature is inactive, no macro
      // action type is registered at all.
      if (!ServiceContainerCF.GetService<IFeatureSecurityServiceIde>().IsActivated<MacroFeature>())
      {
        return;
      }

      actionService.Value.AddActionTypeFromTool(typeof(IMacroActionService));
    }

    #endregion 
  }
}
