/*
 * Contract for validating an OIDC provider configuration for a given domain login type
 * asynchronously. Results are added to the caller's collection rather than returned.
 */
using Peldevio.ApplicationFramework.Interfaces.Security;
using Peldevio.ApplicationFramework.Tools.Security.ViewModels;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.Security.Services
{
    internal interface IOidcProviderConfigurationValidationService
    {
        Task Validate(DomainLoginType type, IOidcProviderConfiguration configuration, ICollection<ConfigurationValidationResultViewModel> result);
    }
}
