/*
 * Adds the Syvivex needle styles to the IDE behind a licensed feature. The tool always registers
 * the feature. Only when the feature security service reports it activated does the tool register
 * the Syvivex needle names for the CompactFramework platform and list the Syvivex runtime tool.
 * The feature class gives that check its fixed identity, security level and texts.
 */
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces.Controls.CircularMeter;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Controls.CircularMeter;

using Core.Api;
using Core.Api.DI;
using Core.Api.Feature;
using Core.Api.Platform;
using Core.Api.RuntimeControl;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Api.Utilities;

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.CustomerExtensions.NeedleAppearance.Syvivex
{
  [PeldevioTool]
  [Export(typeof(IRuntimeToolProvider))]
  [DependentUpon(typeof(NeedleAppearanceToolIde))]
  public class SyvivexNeedleAppearanceToolIde : ToolBaseIde, IRuntimeToolProvider
  {
    private readonly ILazy<IFeatureSecurityServiceIde> m_FeatureSecurityService;

    /// <summary>
    /// Resolves the feature security service lazily from the container; the other constructor takes
    /// the service directly, so a caller can supply its own.
    /// </summary>
    public SyvivexNeedleAppearanceToolIde()
      : this(ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>())
    { }

    public SyvivexNeedleAppearanceToolIde(ILazy<IFeatureSecurityServiceIde> featureSecurityService)
    {
      m_FeatureSecurityService = featureSecurityService;
    }

    protected override void RegisterFeatureAccess()
    {
      base.RegisterFeatureAccess();

      // The feature is registered whether or not it is activated; only the needle name
      // registration below depends on activation.
      RegisterFeatureAccess(new SyvivexNeedleAppearanceFeature());

      if (!m_FeatureSecurityService.Value.IsActivated<SyvivexNeedleAppearanceFeature>())
        return;

      ServiceContainerCF
        .GetService<INeedleAppearanceServiceIde>()
        .RegisterNeedleNames(SyvivexNeedleRendererCF.SupportedNeedleNames, TargetPlatform.CompactFramework);
    }

    public IEnumerable<Type> RuntimeTools
    {
      // The iterator body runs only when enumeration starts, so activation is checked at each
      // enumeration rather than when the property is read. An inactive feature gives an empty
      // sequence.
      get
      {
        if (m_FeatureSecurityService.Value.IsActivated<SyvivexNeedleAppearanceFeature>())
          yield return typeof(SyvivexNeedleAppearanceRuntimeTool);
        yield break;
      }
    }
  }

  /// <summary>
  /// Licensed feature guarding the Syvivex needle styles; it is hidden from both project settings
  /// and the wizard.
  /// </summary>
  public class SyvivexNeedleAppearanceFeature : SecuredFeature
  {
    public SyvivexNeedleAppearanceFeature()
      : base(
        hideFeatureInProjectSettings: true,
        hideFeatureInWizard: true)
    { }

    /// <summary>
    /// A new Guid is built on each read, but from the same fixed string, so every read compares
    /// equal.
    /// </summary>
    protected override Guid InternalId => new Guid("F8500F7A-BEEA-449B-9963-C6F69FA0AF70");
    protected override int ExternalId => 2000000519;
    protected override SecurityLevel RequiredSecurityLevel => SecurityLevel.Basic;
    protected override string FriendlyName => TextsIde.SyvivexNeedleAppearanceFeature_FriendlyName;
    protected override string Description => TextsIde.SyvivexNeedleAppearanceFeature_Description;
    protected override bool IsEssential => true;
  }
}
