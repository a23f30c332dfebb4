/*
 * Makes the Thruster needle styles available by registering their needle names for the
 * CompactFramework platform during service registration. RuntimeTools reports the Thruster runtime
 * tool.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

using Core.Api;
using Core.Api.DI;
using Core.Api.Platform;
using Core.Api.RuntimeControl;
using Core.Api.Service;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces.Controls.CircularMeter;
using Peldevio.ApplicationFramework.Tools.Controls.CircularMeter;

namespace Peldevio.ApplicationFramework.CustomerExtensions.NeedleAppearance.ThrusterNeedle
{
  [PeldevioTool]
  [Export(typeof(IRuntimeToolProvider))]
  [DependentUpon(typeof(NeedleAppearanceToolIde))]
  public class ThrusterNeedleAppearanceToolIde : ToolBaseIde, IRuntimeToolProvider
  {
    /// <summary>
    /// Unlike the Syvivex needles, these needle names are registered unconditionally with no
    /// feature check.
    /// </summary>
    protected override void RegisterServices()
    {
      base.RegisterServices();

      ServiceContainerCF
        .GetService<INeedleAppearanceServiceIde>()
        .RegisterNeedleNames(ThrusterNeedleRendererCF.SupportedNeedleNames, TargetPlatform.CompactFramework);
    }

    public IEnumerable<Type> RuntimeTools
    {
      // Every enumeration yields exactly one type, the Thruster runtime tool, with no condition
      // checked.
      get
      {
        yield return typeof(ThrusterNeedleAppearanceRuntimeTool);
        yield break;
      }
    }
  }
}
