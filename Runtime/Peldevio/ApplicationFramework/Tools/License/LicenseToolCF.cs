using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces.License;
using Core.Controls.Api.Designer;

namespace Peldevio.ApplicationFramework.Tools.License
{
    /// <summary>
    /// This class is used to represent the License tool
    /// </summary>
    public class LicenseToolCF : ToolBase
    {
        private ILicenseService _licenseService;

        /// <summary>
        /// Service registration - keep the registration separated from the initialization, because the service registration is called before
        /// the initialization of any tool.
        /// </summary>
        protected override void RegisterServices()
        {
            base.RegisterServices();
            _licenseService = LicenseServiceFactory.Instance.Create();
            RegisterService(_licenseService);
        }

        /// <summary>
        /// Initialize the tool before it is started.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            this.Name = "LicenseTool";
        }

        /// <summary>
        /// The tool's worker function for background threads.  This function will only be executed is 
        /// the tool is capable of background operations.  Use the Tool.GetSupports function or property 
        /// to determine if the tool can operate in the background.
        /// </summary>
        protected override void Run()
        {
            base.Run();
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                _licenseService.Run(false);
            }
        }
    }
}
