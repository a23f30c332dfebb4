/*
 * Registers this tool as the provider of the recent-projects registry sub key and creates and
 * registers the recent projects list service. During Init it loads that list and records the entry
 * assembly's location under the install registry key. Init uses the list service created in
 * RegisterServices, so RegisterServices must run first.
 */
using System.Reflection;
using Microsoft.Win32;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Brand;
using Peldevio.ApplicationFramework.Tools.CommandLine;
using Peldevio.ApplicationFramework.Tools.Settings;
using Core.Api.DI;
using Core.Api.Tools;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.RegistryAccess
{
    [PeldevioTool]
    [DependentUpon(new[] { typeof(BrandToolIde), typeof(CommandLineTool), typeof(FileSettingsDTTool) })]
    public class RegistryToolIde : ToolBaseIde, IRecentProjectListRegistryKeyProviderService
    {
        private IRecentProjectsListService m_RecentProjectsListService;

        protected override void RegisterServices()
        {
            base.RegisterServices();
            RegisterService<IRecentProjectListRegistryKeyProviderService>(this);
            // The list service reads RegistrySubKey through a lazy lookup, which finds this tool
            // once it has been registered.
            m_RecentProjectsListService = new RecentProjectsListService();
            RegisterService<IRecentProjectsListService>(m_RecentProjectsListService);
        }

        protected override void Init()
        {
            base.Init();
            // Loads names from the application key plus "\Workbench_ProjectList", and imports
            // entries from the previous version's key when an import was requested.
            m_RecentProjectsListService.LoadList();
            WriteApplicationInstallLocationKey();
        }

        private static void WriteApplicationInstallLocationKey()
        {
            string applicationPath = Assembly.GetEntryAssembly().Location;

            // The key is opened for writing but not created, so nothing is written when the
            // install key is missing.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(PeldevioApplicationDT.ApplicationInstallRegistryKeyPath, true))
            {
                if (key == null)
                    return;

                key.SetValue(Peldevio.ApplicationFramework.Common.RegistryConfiguration.Registry.Location, applicationPath);

            }
        }

        string IRecentProjectListRegistryKeyProviderService.RegistrySubKey
        {
            // This sub key is used under both the current and the previous application's key.
            get { return "Workbench_ProjectList"; }
        }
    }
}
