/*
 * Builds a project-specific copy of an application manifest for a project and is exported through
 * MEF as a tool that contributes no build files. The copy starts from the manifest embedded as a
 * resource in the hosting application's assembly. It is rewritten so its assembly identity carries
 * the project name, then written into a temporary folder named after the project GUID.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

using Core.Api.Application;
using Core.Api.DI;
using Core.Api.Platform;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.RegFreeCom
{
    /// <summary>
    /// Fixes the project executable manifest file such that COM registration is faked
    /// so that the user can use this COM server in the project.
    /// </summary>
    [Export(typeof(ITool))]
    public class RegFreeComSimulationTool : ToolBaseIde
    {
        private readonly ILazy<IProjectManager> m_ProjectManager;
        private readonly ILazy<ICoreApplication> m_CoreApplication;
        private readonly ILazy<IBrandServiceIde> m_BrandService;
        private readonly ILazy<ITargetService> m_TargetService;

        /// <summary>
        /// MEF creates the exported tool through this constructor, which resolves each dependency
        /// lazily from the service container.
        /// </summary>
        public RegFreeComSimulationTool()
        : this(ServiceContainerCF.GetServiceLazy<IProjectManager>(),
               ServiceContainerCF.GetServiceLazy<ICoreApplication>(),
               ServiceContainerCF.GetServiceLazy<IBrandServiceIde>(),
               ServiceContainerCF.GetServiceLazy<ITargetService>())
        {
        }

        /// <summary>
        /// Nothing is resolved here; each service is only fetched when its Value is first read.
        /// </summary>
        public RegFreeComSimulationTool(ILazy<IProjectManager> projectManager, ILazy<ICoreApplication> coreApplication, ILazy<IBrandServiceIde> brandService, ILazy<ITargetService> targetService)
        {
            this.m_ProjectManager = projectManager;
            this.m_CoreApplication = coreApplication;
            this.m_BrandService = brandService;
            this.m_TargetService = targetService;
        }

        /// <summary>
        /// An empty array means this tool adds no files to a build, whatever the platform.
        /// </summary>
        protected override string[] GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
        {
            // no build files to return
            return new string[] { };
        }

        private string PrepareDataVisionRuntimeRegFreeComManifestFileForCurrentProject()
        {
            string sourceAssemblyPath = Path.Combine(this.m_CoreApplication.Value.StartupPath, this.m_CoreApplication.Value.HostingApplication);
            Assembly hostingAssembly = Assembly.LoadFile(sourceAssemblyPath);
            // Keying the folder by project GUID keeps two projects with the same name from
            // overwriting each other's manifest.
            string tempDirectoryPath = Path.Combine(Path.GetTempPath(), this.m_ProjectManager.Value.Project.Guid.ToString());
            // CreateDirectory does nothing if the folder already exists, so repeated calls are
            // harmless.
            Directory.CreateDirectory(tempDirectoryPath);
            // For a project named "Pump" the file is "Pump.runtime.exe.manifest".
            string destinationFilePath = Path.Combine(tempDirectoryPath, this.m_ProjectManager.Value.Project.Name + @".runtime.exe.manifest");

            using (Stream stream = hostingAssembly.GetManifestResourceStream(@"DataVision.exe.manifest"))
            {
                XDocument manifest = XDocument.Load(stream);
                // Single throws unless the manifest holds exactly one assemblyIdentity element in
                // the asm.v1 namespace.
                XAttribute assemblyAttribute = manifest.Descendants(XName.Get("assemblyIdentity", "urn:schemas-microsoft-com:asm.v1")).Single().Attribute("name");
                // A null project name is written as an empty string.
                assemblyAttribute.Value = this.m_ProjectManager.Value.Project.Name ?? "";
                manifest.Save(destinationFilePath);
            }

            return destinationFilePath;
        }
    }
}
