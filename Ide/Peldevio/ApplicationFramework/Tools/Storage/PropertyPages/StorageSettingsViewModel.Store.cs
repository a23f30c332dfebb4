namespace Peldevio.ApplicationFramework.Tools.Storage.PropertyPages
{
  using Peldevio.ApplicationFramework.Storage.Settings;

  public partial class StorageSettingsViewModel
  {
    /// <summary>
    /// Gives the project a copy of the selected provider's settings, as the project makes its
    /// default ones, with the chosen location for a locally hosted provider.
    /// </summary>
    private void StoreData()
    {
      IStorageProviderSettings selected = SelectedProviderSettingsViewModel.StorageProviderSettings;
      var locallyHosted = selected as ILocallyHostedStorageProviderSettings;
      if (locallyHosted == null)
      {
        Project.StorageProviderSettings = new ProjectStorageProviderSettings(selected);
        return;
      }

      Project.StorageProviderSettings = new LocallyHostedProjectStorageProviderSettings(locallyHosted) { StorageLocationIsSdCard = LocationSd };
    }
  }
}
