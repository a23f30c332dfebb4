/*
 * Registers itself as the application settings service and answers folder queries with two paths
 * that are rebuilt on every access. The per-user path joins the roaming application data folder
 * with a company and product folder. The shared path joins the common application data folder with
 * the company name and the entry assembly's name. Both prefer a registered brand service and
 * otherwise read attributes of the executing assembly, so each access repeats the service lookup
 * and nothing is cached.
 */
using System;
using Core.Api.DI;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Tools;

namespace Peldevio.ApplicationFramework.Tools.Settings
{
    [PeldevioTool]
    internal sealed class ApplicationSettingsToolIde : ToolBaseIde, IApplicationSettings, IFolderInfo
    {
        protected override void RegisterServices()
        {
            RegisterService<IApplicationSettings>(this);
        }

        /// <summary>
        /// Example: for a brand with company A and product family B, this yields the roaming
        /// application data folder followed by \A\B.
        /// </summary>
        string appDataFolder => string.Format(@"{0}\{1}",
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), specificFolderName);

        string application2Folder
        {
            get
            {
                string companyName = null;
                var brandService = ServiceContainerCF.GetServiceSafe<IBrandService>();
                if (brandService != null)
                    companyName = brandService.CompanyName;
                else
                    companyName = GetAssemblyAttributeValue<System.Reflection.AssemblyCompanyAttribute>();

                string applicationFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                // Backslashes are written into the string, so the result is a Windows-style path;
                // an entry assembly named "My App" becomes the folder My_App.
                return ($"{applicationFolderPath}\\{companyName}\\{EntryPointAssemblyName.Replace(' ', '_')}");
            }
        }

        string specificFolderName
        {
            get
            {
                var brandService = ServiceContainerCF.GetServiceSafe<IBrandService>();
                if (brandService != null)
                    return string.Format(@"{0}\{1}", brandService.CompanyName, brandService.ProductFamilyName);
                var companyName = GetAssemblyAttributeValue<System.Reflection.AssemblyCompanyAttribute>();
                var productName = GetAssemblyAttributeValue<System.Reflection.AssemblyProductAttribute>();
                return string.Format(@"{0}\{1}", companyName, productName);
            }
        }

        /// <summary>
        /// The name of the assembly the process started from (the IDE's exe).
        /// </summary>
        static string EntryPointAssemblyName => System.Reflection.Assembly.GetEntryAssembly().GetName().Name;

        /// <summary>
        /// Takes the first attribute of type T on the executing assembly and casts whatever
        /// property reflection lists first to string; with no such attribute, indexing the empty
        /// array throws.
        /// </summary>
        static string GetAssemblyAttributeValue<T>()
        {
            var customAttribute = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(T), false)[0];
            return (string)customAttribute.GetType().GetProperties()[0]
                .GetValue(customAttribute, null);
        }

        string IFolderInfo.AppDataFolder => appDataFolder;

        string IFolderInfo.InstalledDriverConfigFolder => application2Folder;

        IFolderInfo IApplicationSettings.FolderInfo => this;

        /// <summary>
        /// DirectoryInfo.GetFiles throws if the app data folder does not exist yet, and the pattern
        /// uses the usual * and ? wildcards.
        /// </summary>
        System.IO.FileInfo[] IFolderInfo.GetAppDataFiles(string pattern)
        {
            var dir = new System.IO.DirectoryInfo(appDataFolder);
            return dir.GetFiles(pattern);
        }
    }
}
