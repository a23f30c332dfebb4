/*
 * Contract for validating an Active Directory configuration, returning the findings as a sequence
 * of validation result view models.
 */
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Tools.Security.ViewModels;

namespace Peldevio.ApplicationFramework.Tools.Security.Services
{
    internal interface IActiveDirectoryConfigurationValidationService
    {
        IEnumerable<ConfigurationValidationResultViewModel> ValidateConfiguration(Peldevio.ApplicationFramework.Interfaces.Security.IActiveDirectoryConfiguration configuration);
    }
}
