/*
 * Warns about web browser security references that require security groups and whose access-denied
 * visibility ends up as DoNotChangeWhenAccessDenied. A reference is flagged explicitly when it
 * sets that mode itself. It is flagged implicitly when it keeps Default and the project's security
 * manager uses that mode. Warnings go through an injected error-list service, and Validate always
 * returns true.
 */
namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using Core.Api.CrossReference;
    using Core.Api.GlobalReference;
    using Core.Api.ProjectValidation;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Interfaces;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using Peldevio.ApplicationFramework.Tools.CrossReference;

    [Export(typeof(IProjectValidator))]
    public sealed class WebBrowserSecurityValidator : ProjectValidatorBase
    {
        private readonly ILazy<ICrossReferenceService> _crossReferenceService;
        private readonly ILazy<IErrorListService> _errorListService;
        private readonly ILazy<IGlobalReferenceService> _globalReferenceService;

        public WebBrowserSecurityValidator()
            : this(
                ServiceContainerCF.GetServiceLazy<ICrossReferenceService>(),
                ServiceContainerCF.GetServiceLazy<IErrorListService>(),
                ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>())
        {
        }

        public WebBrowserSecurityValidator(
            ILazy<ICrossReferenceService> crossReferenceService,
            ILazy<IErrorListService> errorListService,
            ILazy<IGlobalReferenceService> globalReferenceService)
        {
            _crossReferenceService = crossReferenceService;
            _errorListService = errorListService;
            _globalReferenceService = globalReferenceService;
        }

        /// <summary>
        /// Looked up again on each access from the global reference service by tag name.
        /// </summary>
        private ISecurityManager SecurityManager => _globalReferenceService.Value.GetObject<ISecurityManager>(ConstTagEngine.SecurityManagerTagName);

        public override bool Validate()
        {
            foreach (WebBrowserSecurityReferenceItem item in EnumerateWebBrowserSecurityReferences())
            {
                // The security manager is read only for Default items, because the &&
                // short-circuits. Items with any other mode raise no warning.
                if (item.VisibilityModeOnAccessDenied == VisibilityModes.DoNotChangeWhenAccessDenied)
                {
                    ShowExplicitUsageWarning(item.TargetFullName);
                }
                else if (item.VisibilityModeOnAccessDenied == VisibilityModes.Default && SecurityManager.VisibilityOnAccessDenied == VisibilityModes.DoNotChangeWhenAccessDenied)
                {
                    ShowImplicitUsageWarning(item.TargetFullName);
                }
            }

            return true;
        }

        private IReadOnlyList<WebBrowserSecurityReferenceItem> EnumerateWebBrowserSecurityReferences()
        {
            // The result is declared nullable, so a missing reference set is turned into an empty
            // list. Validate then issues no warnings.
            IEnumerable<ICrossReferenceItem>? webBrowserSecurityReferences = _crossReferenceService.Value.GetReferences<ICrossReferenceItem>();

            if (webBrowserSecurityReferences is not null)
            {
                // ToList turns the filtered references into a fixed list before the loop runs, so
                // the filter is applied only once.
                return webBrowserSecurityReferences
                    .OfType<WebBrowserSecurityReferenceItem>()
                    .Where(r => r.SecurityGroupsRequired)
                    .ToList();
            }

            return [];
        }

        /// <summary>
        /// The target's full name fills the format placeholder of the explicit-usage text, and the
        /// message is added with the same flag the other warnings use.
        /// </summary>
        private void ShowExplicitUsageWarning(string functionName)
        {
            string message = string.Format(TextsIde.BuildWarningWebBrowserSecurityNormalVisibilityExplicitUsage, functionName);
            _errorListService.Value.AddNewCompilerError(message, true);
        }

        private void ShowImplicitUsageWarning(string functionName)
        {
            // Uses the same pattern as the explicit warning, with the implicit-usage text.
            string message = string.Format(TextsIde.BuildWarningWebBrowserSecurityNormalVisibilityImplicitUsage, functionName);
            _errorListService.Value.AddNewCompilerError(message, true);
        }
    }
}
