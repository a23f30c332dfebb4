/*
 * Acts as the IDE license tool. It registers the PC runtime product feature before the base
 * feature registration and the tag-level feature after it. It publishes the shared
 * LicenseServiceIDE singleton as the ILicenseServiceIDE service, contributes no build files for
 * any target, and sets its display name during Init.
 */
using Core.Api.DI;
using Core.Api.Platform;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.License;

namespace Peldevio.ApplicationFramework.Tools.License
{
    /// <summary>
    /// PC Runtime License Tool
    /// </summary>
	[PeldevioTool]
	public class LicenseToolIde : ToolBaseIde
    {
        private readonly ILazy<IBrandServiceIde> _brandService;
        private ILicenseServiceIDE m_ToolService;

		public LicenseToolIde()
			: this(ServiceContainerCF.GetServiceLazy<IBrandServiceIde>())
		{
		}

		private LicenseToolIde(ILazy<IBrandServiceIde> brand)
        {
            _brandService = brand;
        }

        protected override void RegisterFeatureAccess()
        {
            RegisterFeatureAccess(new PCRTProductFeature());
            base.RegisterFeatureAccess();
            RegisterFeatureAccess(new PCRTTagLevelFeature());
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();
            // Register this instance of Service (IDE)
            m_ToolService = LicenseServiceIDE.Instance;

            // Register this service instance for the IDE.
            base.RegisterService<ILicenseServiceIDE>(m_ToolService);
        }

        protected override string[] GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
        {
            // An empty array for every source path, file name and target, so this tool adds
            // nothing to a build.
            string[] files = new string[0];
			return files;
        }

        protected override void Init()
        {
            base.Init();
            this.Name = GlobalStrings.TOOL_NAME_LICENSE;
        }
    }
}
