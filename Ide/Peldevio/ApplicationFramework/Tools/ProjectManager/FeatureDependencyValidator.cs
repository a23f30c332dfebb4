/*
 * Checks whether a project's feature dependencies can be met by the features installed and
 * activated in the IDE, and whether the project contains device items the system generation
 * service treats as gaps. CheckFeatureState takes one snapshot of the installed secured features
 * and runs two checks in order. The first failure shows an error message box and stops the rest,
 * so each call shows at most one box. Essential dependencies are matched by comparing their
 * Md5Hash with MD5 hashes of feature ids. Hashes listed as deprecated count as satisfied. The
 * message box service and the deprecated hash list are fetched on first use and cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Utilities;
using log4net;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
  public class FeatureDependencyValidator : IFeatureDependencyValidator
  {
    private readonly ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde;
    private readonly ILazy<IBrandService> brandService;
    private readonly ILazy<ISystemGenerationService> systemGenerationService;
    private readonly ILazy<IDeprecatedFeaturesProvider> deprecatedFeaturesProvider;
    private IMessageBoxServiceIde messageBoxServiceIde;
    private IReadOnlyList<string> deprecatedFeatures;

    /// <summary>
    /// The message box service is resolved from the service container on first use and then reused.
    /// </summary>
    private IMessageBoxServiceIde MessageBoxServiceIde => this.messageBoxServiceIde ?? (this.messageBoxServiceIde = ServiceContainerCF.GetService<IMessageBoxServiceIde>());

    /// <summary>
    /// The deprecated hash list is built once, on the first IsObsoletedFeature call, and then
    /// reused for this instance.
    /// </summary>
    private IReadOnlyList<string> DeprecatedFeatures => this.deprecatedFeatures ?? (this.deprecatedFeatures = this.InitializeDeprecatedFeatures());

    /// <summary>
    /// Gets every collaborator from the service container as a lazy handle, so none of them is
    /// resolved when the validator is created.
    /// </summary>
    public FeatureDependencyValidator()
      : this(ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>(), ServiceContainerCF.GetServiceLazy<IBrandService>(), ServiceContainerCF.GetServiceLazy<ISystemGenerationService>(), ServiceContainerCF.GetServiceLazy<IDeprecatedFeaturesProvider>())
    {
    }

    internal FeatureDependencyValidator(
      ILazy<IFeatureSecurityServiceIde> featureSecurityService,
      ILazy<IBrandService> brandService,
      ILazy<ISystemGenerationService> systemGenerationService,
      ILazy<IDeprecatedFeaturesProvider> deprecatedFeaturesProvider)
    {
      // Only the handles are stored here. Value is read later, inside the check methods.
      this.featureSecurityServiceIde = featureSecurityService;
      this.brandService = brandService;
      this.systemGenerationService = systemGenerationService;
      this.deprecatedFeaturesProvider = deprecatedFeaturesProvider;
    }

    public bool CheckFeatureState(
      IReadOnlyList<IFeatureDependency> featureDependencies)
    {
      // One list of installed secured features is read here and shared by both checks, so both see
      // the same state.
      List<ISecuredFeature> list = this.featureSecurityServiceIde.Value.GetAllFeatures().OfType<ISecuredFeature>().ToList<ISecuredFeature>();
      // The activation check runs only when the availability check passes, and a failure in either
      // one returns false.
      if (this.CheckFeatureAvailability(featureDependencies, (IReadOnlyList<ISecuredFeature>) list))
        return this.CheckAllEssentialFeaturesActivated(featureDependencies, (IReadOnlyList<ISecuredFeature>) list);
      return false;
    }

    private bool CheckFeatureAvailability(
      IReadOnlyList<IFeatureDependency> featureDependencies,
      IReadOnlyList<ISecuredFeature> installedSecuredFeatures)
    {
      // Example: essential dependencies A and B. If the installed features hash to B's value but
      // not A's, and A is not deprecated, the list is [A]. The caption then names the product
      // family and the details list "A".
      List<IFeatureDependency> incompatibleFeatures = this.GetNotActivatedEssentialFeatures(featureDependencies, installedSecuredFeatures);
      if (!incompatibleFeatures.Any<IFeatureDependency>())
        return true;
      List<string> list = incompatibleFeatures.Select<IFeatureDependency, string>((Func<IFeatureDependency, string>) (f => f.FriendlyName)).ToList<string>();
      string incompatibleCaption = string.Format(TextsIde.ProjectManager_CheckFeatureState_ProjectIncompatibleCaption, (object) this.brandService.Value.ProductFamilyName);
      string details = string.Format(TextsIde.UnsupportedFeatureDetails, (object) FeatureDependencyValidator.ToDetailsString(list));
      this.ShowFeatureMessageBox((IEnumerable<IFeatureDependency>) incompatibleFeatures, incompatibleCaption, details);
      return false;
    }

    private bool CheckAllEssentialFeaturesActivated(
      IReadOnlyList<IFeatureDependency> featureDependencies,
      IReadOnlyList<ISecuredFeature> installedSecuredFeatures)
    {
      // Counts as activated any installed feature with a nonzero RequiredSecurityLevel, plus every
      // feature the service reports as active. Union removes duplicates, so an installed feature
      // that is also active appears once. An installed feature whose level is zero counts only if
      // it is also active.
      List<ISecuredFeature> list = ((IEnumerable<ISecuredFeature>) installedSecuredFeatures).Where<ISecuredFeature>((Func<ISecuredFeature, bool>) (f => (uint) f.RequiredSecurityLevel > 0U)).Union<ISecuredFeature>(this.featureSecurityServiceIde.Value.GetAllActiveFeatures()).ToList<ISecuredFeature>();
      List<IFeatureDependency> notActivatedEssentialFeatures = this.GetNotActivatedEssentialFeatures(featureDependencies, (IReadOnlyList<ISecuredFeature>) list);
      if (!notActivatedEssentialFeatures.Any<IFeatureDependency>())
        return true;
      List<string> list1 = notActivatedEssentialFeatures.Select<IFeatureDependency, string>((Func<IFeatureDependency, string>) (f => f.FriendlyName)).ToList<string>();
      string missingCaption = TextsIde.ProjectManager_CheckFeatureState_FeaturesLackingCaption;
      string details = string.Format(TextsIde.ProjectManager_CheckFeatureState_FeaturesNotActivated, (object) FeatureDependencyValidator.ToDetailsString(list1));
      this.ShowFeatureMessageBox((IEnumerable<IFeatureDependency>) notActivatedEssentialFeatures, missingCaption, details);
      return false;
    }

    private void ShowFeatureMessageBox(
      IEnumerable<IFeatureDependency> unsupportedFeatures,
      string incompatibleCaption,
      string details)
    {
      // Shows the details as the message text and the caption as the title, with a single OK
      // button and an error icon.
      this.MessageBoxServiceIde.Show(details, incompatibleCaption, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error);
    }

    private List<IFeatureDependency> GetNotActivatedEssentialFeatures(
      IReadOnlyList<IFeatureDependency> featureDependencies,
      IReadOnlyList<ISecuredFeature> activeFeatures)
    {
      List<IFeatureDependency> notActivatedEssentialFeatures = new List<IFeatureDependency>();
      // Dependencies that are not essential are never reported. With no essential ones, the method
      // returns an empty list without hashing any feature or loading the deprecated list.
      List<IFeatureDependency> list = featureDependencies.Where<IFeatureDependency>((Func<IFeatureDependency, bool>) (f => f.IsEssential)).ToList<IFeatureDependency>();
      if (!list.Any<IFeatureDependency>())
        return notActivatedEssentialFeatures;
      // Each feature's InternalId is turned into text and MD5-hashed, so it can be compared with
      // the hash strings stored in the dependencies.
      ISet<string> featureHashes = ((IEnumerable<ISecuredFeature>) activeFeatures).ToSet<ISecuredFeature, string>((Func<ISecuredFeature, string>) (f => Md5Helper.CalculateMd5Hash(f.InternalId.ToString()))) as ISet<string>;
      foreach (IFeatureDependency featureDependency in list)
      {
        bool flag1 = featureHashes.Contains(featureDependency.Md5Hash);
        bool flag2 = this.IsObsoletedFeature(featureDependency.Md5Hash);
        // A dependency is reported only when its hash is neither among the feature hashes nor
        // deprecated. For example, a deprecated essential dependency C is skipped even when no
        // installed feature matches it.
        if (!flag1 && !flag2)
          notActivatedEssentialFeatures.Add(featureDependency);
      }
      return notActivatedEssentialFeatures;
    }

    private static string ToDetailsString(List<string> unsupported)
    {
      StringBuilder result = new StringBuilder();
      // AppendLine puts each name on its own line, so a non-empty result ends with a line break.
      unsupported.Each<string>((Action<string>) (f => result.AppendLine(f)));
      return result.ToString();
    }

    /// <summary>
    /// Matching ignores case, so upper- and lower-case hex forms of the same hash both match.
    /// </summary>
    public bool IsObsoletedFeature(string featureHash) => this.DeprecatedFeatures.Contains<string>(featureHash, (IEqualityComparer<string>) StringComparer.OrdinalIgnoreCase);

    internal IReadOnlyList<string> InitializeDeprecatedFeatures()
    {
      IReadOnlyList<IDeprecatedFeaturesInfo> deprecatedFeatures = this.deprecatedFeaturesProvider.Value.GetDeprecatedFeatures();
      // Flattens the hashes from every deprecated-features entry into one read-only list.
      // Duplicate hashes are kept, which does no harm because the list is only searched.
      return deprecatedFeatures.SelectMany<IDeprecatedFeaturesInfo, string>((Func<IDeprecatedFeaturesInfo, IEnumerable<string>>) (b => b.FeatureHashes)).ToList<string>().AsReadOnly();
    }

    public bool HasGapItems(IProject project)
    {
      // Finds the first top-level project item whose name exactly equals the localized devices
      // page caption. If there is none, the method returns false.
      IProjectItem projectItem = project.ProjectItems.FirstOrDefault<IProjectItem>((Func<IProjectItem, bool>) (i => i.Name == TextsIde.ProjectManager_CheckGapItems_DevicesPropertyPageCaption));
      if (projectItem != null)
      {
        IProjectItem[] projectItems = projectItem.ProjectItems;
        for (int index = 0; index < projectItems.Length; ++index)
        {
          // Every child of the devices item must implement IDesignerProjectItem, or this cast
          // throws InvalidCastException.
          IDesignerProjectItem designerProjectItem = (IDesignerProjectItem) projectItems[index];
          if (this.systemGenerationService.Value.IsSubjectConsideredGap((MemberInfo) designerProjectItem.DesignerType))
          {
            // The search stops at the first gap item. The message names that item, and any later
            // gap items are not reported.
            this.MessageBoxServiceIde.Show(TextsIde.ProjectManager_CheckGapItems_GapOccuredText + designerProjectItem.Name, TextsIde.ProjectManager_CheckGapItems_NoGapSupportCaption, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error);
            return true;
          }
        }
      }
      return false;
    }
  }
}
