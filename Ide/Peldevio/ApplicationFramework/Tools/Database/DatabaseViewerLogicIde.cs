/*
 * Design-time viewer logic that binds a database file path to storage through the project's
 * current storage provider. Setting DatabasePath asks GetLocalSettingsProvider for settings of the
 * project's provider. It points their root directory at the path's folder and creates storage
 * named after the file name without extension. IsLocallyHostedStorageProvider reuses the same
 * lookup, so it is true only when those settings implement ILocallyHostedStorageProviderSettings.
 * Table-name queries go to the DesignTimeDatabaseAccess created in the constructor.
 */
using System.Collections.Generic;
using System.IO;

using Peldevio.ApplicationFramework.Common.Extensions;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls.Logic;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Storage.SystemTable;
using Peldevio.ApplicationFramework.Tools;

using Core.Api.Service;
using Core.Api.DI.PlatformFactory;

using Peldevio.ApplicationFramework.Storage.Settings;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Database
{
    [PlatformFactory(typeof(DatabaseViewerLogicIde), typeof(IDatabaseViewerLogic))]
    [PlatformFactoryDesignTimeUsage]
    public sealed class DatabaseViewerLogicIde : DatabaseViewerLogic
    {
        private readonly ILazy<IProjectManager> ProjectManager;

        private DesignTimeDatabaseAccess designTimeDatabaseAccess;

        public DatabaseViewerLogicIde()
        {
            ProjectManager = ServiceContainerCF.GetServiceLazy<IProjectManager>();

            designTimeDatabaseAccess = new DesignTimeDatabaseAccess();
        }

        public override string DatabasePath
        {
            set
            {
                var providerSettings = GetLocalSettingsProvider();

                // This fails whenever the current provider's settings are not locally hosted, the
                // same case in which IsLocallyHostedStorageProvider is false.
                Assert.IsNotNull(providerSettings, "providerSettings");
                // For example, a value of C:\Db\Data.ext gives the root directory C:\Db and,
                // below, the storage name Data.
                providerSettings.RootDirectory = Path.GetDirectoryName(value);

                Storage = m_StorageService.Value.CreateStorage(Path.GetFileNameWithoutExtension(value), providerSettings);
            }
        }

        public override bool IsLocallyHostedStorageProvider
        {
            get
            {
                return GetLocalSettingsProvider() != null;
            }
        }

        private ILocallyHostedStorageProviderSettings GetLocalSettingsProvider()
        {
            var project = ProjectManager.Value.Project;
            var currentProviderName = project.StorageProviderSettings.DisplayName;
            // The as cast yields null for settings that are not locally hosted, which both callers
            // rely on.
            return m_StorageService.Value.CreateProviderSettings(currentProviderName, project.CurrentTargetPlatform, project.CurrentTargetPlatformVersion) as ILocallyHostedStorageProviderSettings;
        }

        public override IEnumerable<string> GetTableNames3xDT(string databasePath)
        {
            return designTimeDatabaseAccess.GetTableNames3xDT(databasePath);
        }
    }
}
