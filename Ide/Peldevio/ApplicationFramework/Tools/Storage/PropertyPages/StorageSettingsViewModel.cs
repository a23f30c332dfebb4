/*
 * Builds one settings view model per storage provider the storage service knows, keyed by display
 * name, for the current target's ID and platform version. It then copies the project's saved
 * setting values into the matching model and selects it, and exposes the providers the target
 * supports as an alphabetically sorted name list. Choosing a name swaps the settings model the
 * page shows. `Validate` range-checks a "PrimaryKey" setting against the terminal memory size.
 * `Apply` hands off to `StoreData`. The constructor must fill the dictionary before
 * `InitializeData` runs, because that step and the name setter look models up by display name.
 */
namespace Peldevio.ApplicationFramework.Tools.Storage.PropertyPages
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using Core.Api.Feature;
  using Core.Api.Utilities;
  using Peldevio.ApplicationFramework.Storage.Common;
  using Peldevio.ApplicationFramework.Storage.Settings;
  using Peldevio.ApplicationFramework.Common.Data;
  using System.Linq;
  using Core.Api.Service;
  using global::Core.Utilities.Assertion;
  using Core.Api.ProjectTarget;
  using Peldevio.ApplicationFramework.Interfaces;
  using System.Reflection;

  /// <summary>
  /// Storage settings view model.
  /// </summary>
  public partial class StorageSettingsViewModel : NotifyPropertyChanged, IDisposable
  {
    private readonly ILazy<ITargetService> m_TargetService;
    private readonly IStorageService m_StorageService;
    private readonly ILazy<IProjectManager> m_ProjectManager;
    private readonly IFeatureSecurityServiceIde m_FeatureSecurityServiceIde;
    /// <summary>
    /// Keyed by display name, not by the provider name passed to `CreateProviderSettings`. Two
    /// providers sharing a display name would make `Dictionary.Add` throw `ArgumentException`.
    /// </summary>
    private readonly Dictionary<string, StorageProviderSettingsViewModel> m_ProviderSettingsViewModels;
    private readonly ILazy<IFastLoggingFeatureLogicService> m_FastLoggingFeatureLogicService;
    private readonly ILazy<ISystemGenerationService> m_SystemGenerationService;

    private string m_SelectedStorageProviderName;
    private StorageProviderSettingsViewModel m_SelectedProviderSettingsViewModel;
    private ObservableCollection<string> m_FilteredStorageProviderNames;
    /// <summary>
    /// The only backing field for both `LocationHdd` and `LocationSd`. Its default of false means
    /// `LocationSd` reads true unless something sets it.
    /// </summary>
    private bool m_LocationHdd;

    public StorageSettingsViewModel()
      : this(ServiceContainerCF.GetServiceLazy<ITargetService>(), 
              ServiceContainerCF.GetService<IStorageService>(), 
              ServiceContainerCF.GetServiceLazy<IProjectManager>(), 
              ServiceContainerCF.GetService<IFeatureSecurityServiceIde>(),
              ServiceContainerCF.GetServiceLazy<IFastLoggingFeatureLogicService>(),
              ServiceContainerCF.GetServiceLazy<ISystemGenerationService>())
    {
    }

    public StorageSettingsViewModel(ILazy<ITargetService> targetService, IStorageService storageService, ILazy<IProjectManager> projectManager, IFeatureSecurityServiceIde featureSecurityServiceIde, ILazy<IFastLoggingFeatureLogicService> fastLoggingFeatureLogicService, ILazy<ISystemGenerationService> systemGenerationService)
    {
      Assert.IsNotNull(targetService, "Expected target service to be initialized before constructing the view model.");
      m_TargetService = targetService;

      Assert.IsNotNull(storageService, "Expected storage service to be initialized before constructing the view model.");
      m_StorageService = storageService;

      m_ProjectManager = projectManager;
      Assert.IsNotNull(projectManager, "Expected project manager to be initialized before constructing the view model.");

      m_FeatureSecurityServiceIde = featureSecurityServiceIde;
      Assert.IsNotNull(featureSecurityServiceIde, "Expected feature security service to be initialized before constructing the view model.");

      m_ProviderSettingsViewModels = new Dictionary<string, StorageProviderSettingsViewModel>();

      m_FastLoggingFeatureLogicService = fastLoggingFeatureLogicService;
      Assert.IsNotNull(fastLoggingFeatureLogicService, "Expected storage logger service to be initialized before constructing the view model.");

      m_SystemGenerationService = systemGenerationService;
      Assert.IsNotNull(systemGenerationService, "Expected system generation service to be initialized before constructing the view model.");

      var providerNames = m_StorageService.ProviderNames;
      for (int index = 0; index < providerNames.Length; index++)
      {
        var providerName = providerNames[index];

        // `Target` reads `m_TargetService`, which is assigned above, so the services must be
        // stored before this loop runs.
        var storageProviderSettings = m_StorageService.CreateProviderSettings(providerName, Target.Id, Target.PlatformVersion);
        m_ProviderSettingsViewModels.Add(storageProviderSettings.DisplayName, new StorageProviderSettingsViewModel(storageProviderSettings));
      }

      // `InitializeData` selects a provider from the dictionary, so it must come after the loop
      // that fills it.
      InitializeData();
      SetSelectableStorageProviders();
    }

    private void InitializeData()
    {
      IStorageProviderSettings projectStorageProviderSettings = m_ProjectManager.Value.Project.StorageProviderSettings;
      // Throws `KeyNotFoundException` if the project's provider display name is not among the
      // created models.
      IStorageProviderSettings storageProviderSettings = m_ProviderSettingsViewModels[projectStorageProviderSettings.DisplayName].StorageProviderSettings;

      foreach (IStorageProviderSetting projectStorageProviderSetting in projectStorageProviderSettings.Settings)
      {
        // Only keys present in both sets are copied. Project keys the fresh model lacks are
        // dropped, and model keys the project lacks keep their defaults.
        IStorageProviderSetting storageProviderSetting = storageProviderSettings.Settings.FirstOrDefault(setting => setting.Key.Equals(projectStorageProviderSetting.Key));
        if (storageProviderSetting != null)
        {
          storageProviderSetting.Value = projectStorageProviderSetting.Value;
        }
      }

      // Going through the setter also swaps `SelectedProviderSettingsViewModel`, which raises its
      // property change.
      SelectedStorageProviderName = projectStorageProviderSettings.DisplayName;

      var lhpSettings = projectStorageProviderSettings as LocallyHostedProjectStorageProviderSettings;
      if (lhpSettings != null)
      {
        // Only locally hosted settings carry a location. For any other provider the field keeps
        // its current value.
        LocationSd = lhpSettings.StorageLocationIsSdCard;
      }
    }

    private void SetSelectableStorageProviders()
    {
      var compatibleStorageProviderNames = m_StorageService.ProvidersSupportedByTarget(Target.Id, Target.PlatformVersion).ToList();

      // Sorted with the default string comparison, so the list order does not depend on the order
      // the service returns names in.
      FilteredStorageProviderNames = new ObservableCollection<string>(from providerName in compatibleStorageProviderNames
                                                                       orderby providerName
                                                                       select providerName);
    }

    /// <summary>
    /// Gets the names of the storage providers supported by the current target.
    /// </summary>
    public ObservableCollection<string> FilteredStorageProviderNames
    {
      get { return m_FilteredStorageProviderNames; }
      private set
      {
        SetAndFirePropertyChanged(() => FilteredStorageProviderNames, ref m_FilteredStorageProviderNames, value);
      }
    }

    /// <summary>
    /// Gets or sets the name of the selected storage provider.
    /// </summary>
    public string SelectedStorageProviderName
    {
      get { return m_SelectedStorageProviderName; }
      set
      {
        // No change notification is raised for the name itself, only for the settings model below.
        // A name that is not a dictionary key makes the indexer throw `KeyNotFoundException`.
        m_SelectedStorageProviderName = value;
        SelectedProviderSettingsViewModel = m_ProviderSettingsViewModels[value];
      }
    }

    /// <summary>
    /// Gets or sets the view model of the selected storage provider.
    /// </summary>
    public StorageProviderSettingsViewModel SelectedProviderSettingsViewModel
    {
      get { return m_SelectedProviderSettingsViewModel; }
      set
      {
        SetAndFirePropertyChanged(() => SelectedProviderSettingsViewModel, ref m_SelectedProviderSettingsViewModel, value);
      }
    }

    /// <summary>
    /// Determines if storage location is HDD in locally hosted project.
    /// </summary>
    public bool LocationHdd
    {
      get { return m_LocationHdd; }
      // Raises no property change, so bound views do not refresh when this is set from code.
      set { m_LocationHdd = value; }
    }

    /// <summary>
    /// Determines if storage location is SD card in locally hosted project.
    /// </summary>
    public bool LocationSd
    {
      // Stored as the inverse of `LocationHdd`. For example, setting `LocationSd` to true stores
      // false in `m_LocationHdd`.
      get { return LocationHdd == false; }
      set { LocationHdd = value == false; }
    }

    /// <summary>
    /// Determines if SD card is considered as storage 
    /// </summary>
    public bool IsSdCardSupported
    {
      // Looks up the `LocationSd` property by name through reflection. The SD card counts as
      // supported when the generation service does not consider that property a gap.
      get { return m_SystemGenerationService.Value.IsSubjectConsideredGap(GetType().GetProperty("LocationSd")) == false; }
    }

    /// <summary>
    /// Determines whether the platform version of the target is 4.
    /// </summary>
    bool HigherTpmtVersion
    {
      // Compares the platform version's numeric value with 4.
      get { return (int)Target.PlatformVersion == 4; }
    }

    /// <summary>
    /// Determines whether to show storage options in the storage settings UI.
    /// </summary>
    public bool ShowStorageOptions
    {
      get
      {
        // Options are hidden only when both hold: the platform version is 4 and the fast logging
        // feature is unavailable.
        if (HigherTpmtVersion && !isExternalMemCollectorFeatAvailable)
        {
          return false;
        }

        return true;
      }
    }

    private IProject Project
    {
      get { return m_ProjectManager.Value.Project; }
    }

    private ITarget Target
    {
      get { return m_TargetService.Value.CurrentTarget; }
    }

    private bool isExternalMemCollectorFeatAvailable
    {
      get { return m_FastLoggingFeatureLogicService.Value.IsFeatureAvailable(); }
    }

    private bool hasSdCardMemory
    {
      get { return Project.Terminal.ExternalMemCardSupport > 0; }
    }

    /// <summary>
    /// Stores the changes made in the storage settings.
    /// </summary>
    public void Apply()
    {
      StoreData();
    }

    public bool Validate()
    {
      // `minMaxValue` stays 0 and serves as the inclusive lower bound of the ID range.
      int terminalMemorySize, minMaxValue = 0;

      var idProviderSetting = SelectedProviderSettingsViewModel.StorageProviderSettings.Settings.FirstOrDefault(s => s.Key.Equals("PrimaryKey"));
      if (idProviderSetting != null)
      {
        int tagIdRange;
        try
        {
          // A non-numeric value raises `FormatException` and one outside the `int` range raises
          // `OverflowException`. Both make validation fail instead of throwing.
          tagIdRange = Convert.ToInt32(idProviderSetting.Value);
        }
        catch (FormatException)
        {
          return false;
        }
        catch (OverflowException)
        {
          return false;
        }

        // The upper bound is derived from the project's terminal memory size divided by the
        // storage provider's divider.
        terminalMemorySize = Convert.ToInt32(m_ProjectManager.Value.TerminalMemorySize / OpcUaItemStorageProviderSettings.DynamicDividerIndex);

        // The quotient is used only when it is positive and below `TpmtRanges.NotTpmt`; otherwise
        // `NotTpmt` caps the range. For example, a quotient of 0 falls back to `NotTpmt`.
        int itemIdMax = terminalMemorySize > 0 && terminalMemorySize < TpmtRanges.NotTpmt ? terminalMemorySize : TpmtRanges.NotTpmt;
        // Valid when the value lies in the inclusive range from 0 to `itemIdMax`, so both bounds
        // themselves pass.
        return tagIdRange < minMaxValue || tagIdRange > itemIdMax ? false : true;
      }

      // Providers without a "PrimaryKey" setting always validate.
      return true;
    }

    public void Dispose()
    {
      Dispose(true);
      // Finalization is suppressed because disposal has already run.
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      // Releases nothing; derived classes can override this to free their own resources.
      return;
    }
  }
}
