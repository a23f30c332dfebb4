/*
 * Code-behind for the domain login control: it loads its layout, fetches the security, validation
 * and project manager services from the shared service container, and passes them to a new view
 * model that becomes the control's data context.
 */
namespace Peldevio.ApplicationFramework.Tools.Security.Views
{
    using System.Windows.Controls;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Tools.Security.Services;
    using Peldevio.ApplicationFramework.Tools.Security.ViewModels;

    public partial class DomainLoginView : UserControl
    {
        public DomainLoginView()
        {
            this.InitializeComponent();

            var service = Core.Api.Service.ServiceContainerCF.GetService<ISecurityService>();
            // These two validation services come from GetServiceLazy, unlike the security service
            // above.
            var oidcProviderConfigurationValidationService = Core.Api.Service.ServiceContainerCF.GetServiceLazy<IOidcProviderConfigurationValidationService>();
            var activeDirectoryConfigurationValidationService = Core.Api.Service.ServiceContainerCF.GetServiceLazy<IActiveDirectoryConfigurationValidationService>();
            var projectManagerService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IProjectManager>();
            // The XAML bindings resolve against this view model once it is set as the data
            // context.
            this.DataContext = new DomainLoginViewModel(service, oidcProviderConfigurationValidationService, activeDirectoryConfigurationValidationService, projectManagerService);
        }
    }
}
