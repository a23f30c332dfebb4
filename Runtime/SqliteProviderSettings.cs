/*
 * Adds SQLite settings on top of the shared database settings: a fixed display name, and a
 * settings list holding only backup-at-startup and maximum size. One constructor gives defaults;
 * the other wraps existing settings.
 */
using System;
using System.Collections.Generic;
using Storage.Providers.CommonDatabase.Settings;
using Core.Utilities.Assertion;

using Peldevio.ApplicationFramework.Storage.Settings;

internal sealed class SqliteProviderSettings : CommonDatabaseSettings
{
  #region Constructors

  public SqliteProviderSettings() : base()
  {
  }

  public SqliteProviderSettings(IStorageProviderSettings storageProviderSettings) : base(storageProviderSettings)
  {
    // These asserts run after the base constructor has already received the argument.
    Assert.IsNotNull(storageProviderSettings, "storageProviderSettings");
    Assert.IsNotNull(storageProviderSettings.Settings, "storageProviderSettings");
  }

  #endregion Constructors

  protected override String DisplayName { get { return "SQLite"; } }
  protected override IEnumerable<IStorageProviderSetting> Settings { get { return new IStorageProviderSetting[]{BackupAtStartupSetting, MaxSizeSetting}; } }
}
