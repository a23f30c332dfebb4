using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Generic.Constants;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Tools.Database;
using Peldevio.ApplicationFramework.Storage.Common;
using StorageCommon = Peldevio.ApplicationFramework.Generic.Constants.StorageConstantsCF;

internal class BackupPaths
{
  private IList<BackupLocation> m_Entries;
  private readonly IList<string> m_Extensions;
  private readonly RestoreFileTarget m_MainTarget;
  private readonly RestoreFileTarget m_NonVolatileTarget;

  public BackupPaths(
    bool includeMainDatabase,
    bool includeNonVolatileDatabase) : this(includeMainDatabase, includeNonVolatileDatabase,
    ServiceContainerCF.GetService<IStorageCacheService>()) { }
  /// <summary>
  /// Create the model describing where databases to be restored can be found.
  /// </summary>
  /// <param name="includeMainDatabase">Whether or not the main database is initially selected for restore</param>
  /// <param name="includeNonVolatileDatabase">Whether or not the non-volatile database is initially selected for restore</param>
  /// <param name="storageCacheService">The main storage cache service</param>
  public BackupPaths(
    bool includeMainDatabase,
    bool includeNonVolatileDatabase,
    IStorageCacheService storageCacheService)
  {
    InitializeSearchPaths();

    ILocallyHostedStorage? mainStorage =
      storageCacheService.GetStorage(StorageConstantsCF.MainControlCollectionStorageName) as ILocallyHostedStorage;

    m_Extensions = new List<string>
    {
      $".{mainStorage?.FileExtension ?? StorageCommon.DefaultRuntimeDatabaseExtension}",
      $".{mainStorage?.BackupFileExtension ?? StorageCommon.DefaultRuntimeBackupExtension}"
    };

    m_MainTarget =
      CreateDatabaseModel(BackupDatabasesResources.MainDatabase.GetTranslation(), StorageConstantsCF.MainControlCollectionStorageName,
        includeMainDatabase);
    m_NonVolatileTarget =
      CreateDatabaseModel(BackupDatabasesResources.NonVolatileSimple.GetTranslation(),
        StorageCommon.VolatileDataDatabase, includeNonVolatileDatabase);
  }

  public IList<BackupLocation> Entries
  {
    get => m_Entries;
    private set => m_Entries = value;
  }

  public IList<string> Extensions => m_Extensions;

  public RestoreFileTarget MainTarget => m_MainTarget;

  public RestoreFileTarget NonVolatileTarget => m_NonVolatileTarget;

  /// <summary>
  ///   Find the first backup location that matches the beginning of the provided path. Converts the given path
  ///   to lower case before comparing. The returned object contains the path that was actually stored, including
  ///   the original casing, of the matching backup location.
  /// </summary>
  /// <param name="path">Path to perform comparison on.</param>
  /// <returns>
  ///   The first backup location that matches the begining of the provided <paramref name="path"/>
  ///   or null if none of the backup locations matches.
  /// </returns>
  public BackupLocation? FindLocationByPrefix(string path)
  {
    string pathToCompare = path!.ToLower();
    return Entries.FirstOrDefault(location => pathToCompare.StartsWith(location.LowerCasePath));
  }

  /// <summary>
  ///   Adjust dialog size to fit the screen and center it.
  /// </summary>
  /// <param name="dialog"></param>
  public static void CenterFormOnScreen(Form dialog)
  {
    var bounds = Screen.PrimaryScreen.Bounds;
    if (dialog.Width > bounds.Width) {
      dialog.Width = bounds.Width;
    }

    if (dialog.Height > bounds.Height) {
      dialog.Height = bounds.Height;
    }

    dialog.Left = (bounds.Width - dialog.Width) / 2;
    dialog.Top = (bounds.Height - dialog.Height) / 2;
  }

  private void InitializeSearchPaths()
  {
    Entries = new List<BackupLocation>
    {
      new BackupLocation { FolderPath = StorageCommon.InternalDataFileRestoreFolder, DisplayName = $"SD-Card {BackupDatabasesResources.InternalSimple}" },
      new BackupLocation { FolderPath = Path.Combine(StorageCommon.ExternalDataFileRestoreFolder, BackupDatabasesResources.SDCardRestoreSimple), DisplayName = $"SD-Card {BackupDatabasesResources.SDCardRestoreSimple}" },
    };
    var usbDrive = new List<BackupLocation>
    {
      new BackupLocation {FolderPath = StorageCommon.ExternalDataFileRestoreFolder, DisplayName = $"SD-Card {BackupDatabasesResources.SDCard}"},
      new BackupLocation {FolderPath = StorageCommon.DefaultExternalBackupFolder, DisplayName = $"USB {BackupDatabasesResources.USB}"}
    };
    for (var i = 2; i < 4; i++) {
      usbDrive.Add(new BackupLocation { FolderPath = $"{StorageCommon.DefaultExternalBackupFolder}{i}", DisplayName = $"USB {BackupDatabasesResources.USB}{i}" });
    }

    Entries.AddRange(usbDrive.SelectMany(
      paths => new[] { StorageCommon.DefaultRuntimeBackupFolder, StorageCommon.DefaultRuntimeRestoreFolder,
        }, (location, postfix) => new BackupLocation
        {
          FolderPath = Path.Combine(location.FolderPath, postfix),
          DisplayName = location.DisplayName
        }));
  }

  private RestoreFileTarget CreateDatabaseModel(string name, string databaseName, bool isEnabled)
  {
    return new RestoreFileTarget(this, name, databaseName, Path.Combine(Entries[0].FolderPath, databaseName + Extensions[0]))
    {
      IsSelected = isEnabled
    };
  }

  internal class BackupLocation
  {
    private string m_FolderPath;
    private string m_DisplayName;

    public string FolderPath
    {
      get => m_FolderPath;
      set => m_FolderPath = value;
    }

    public string LowerCasePath => FolderPath.ToLower();

    public string DisplayName
    {
      get => m_DisplayName;
      set => m_DisplayName = value;
    }
  }
}
