using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Controls.Help;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Help
{
    /// <summary>
    /// Opens the brand's online documentation: a help topic in the reference manual, the user's
    /// guide and the transition (project upgrade) guide, each under the brand's help address.
    /// </summary>
    public class HelpSystemService : IHelpSystemService
    {
        private readonly ILazy<IBrandServiceIde> _brandService;
        private readonly HelpLauncher _helpLauncher = new HelpLauncher();

        public HelpSystemService()
            : this(ServiceContainerCF.GetServiceLazy<IBrandServiceIde>())
        {
        }

        public HelpSystemService(ILazy<IBrandServiceIde> brandService)
        {
            _brandService = brandService;
        }

        /// <summary>
        /// Opens the topic (a page, optionally with its anchor) of the reference manual.
        /// </summary>
        public void ShowHelp(string topic)
        {
            string manual = GetManualUrl(_brandService.Value.ReferenceManualVersion);
            _helpLauncher.LaunchHelp(string.IsNullOrEmpty(topic) ? manual : manual + "/" + topic);
        }

        public void ShowUserGuide()
        {
            _helpLauncher.LaunchHelp(GetManualUrl(_brandService.Value.UserGuideVersion));
        }

        public void ShowProjectUpgradeGuide()
        {
            _helpLauncher.LaunchHelp(GetManualUrl(_brandService.Value.TransitionGuideVersion));
        }

        /// <summary>
        /// Opens the security recommendations document under the brand's help address.
        /// </summary>
        public void ShowDnvSecurityRecommendations()
        {
            _helpLauncher.LaunchHelp(GetManualUrl(DnvSecurityRecommendations));
        }

        private const string DnvSecurityRecommendations = "DnvSecurityRecommendations";

        private string GetManualUrl(string manualVersion)
        {
            return _brandService.Value.HelpBaseUrl + manualVersion;
        }
    }
}
