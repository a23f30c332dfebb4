/*
 * Reports designer actions whose names are on the legacy list as warnings in the error list. The
 * cross-reference service is asked for every reference to those names, only the first reference on
 * each target is kept, and each one kept is turned into a message that depends on the action.
 * Validation passes only when no legacy reference exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using JetBrains.Annotations;
using System.Linq;
using Core.Api.CrossReference;
using Core.Api.GlobalReference;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;

namespace Peldevio.ApplicationFramework.Tools.Action.Validation
{
    /// <summary>
    /// A ProjectValidator for legacy actions
    /// </summary>
    [Export(typeof (IProjectValidator))]
    internal sealed class LegacyActionValidator : ProjectValidatorBase
    {
        /// <summary>
        /// This is resolved only when Validate runs, so building the validator does not load the
        /// service.
        /// </summary>
        private readonly ILazy<ICrossReferenceService> crossReferenceService;

        /// <summary>
        /// The parameterless constructor gets both services from the service container; the other
        /// constructor lets callers supply their own.
        /// </summary>
        public LegacyActionValidator()
            : this(ServiceContainerCF.GetServiceLazy<ICrossReferenceService>(), ServiceContainerCF.GetServiceLazy<IErrorListService>())
        {
        }

        public LegacyActionValidator([NotNull] ILazy<ICrossReferenceService> crossReferenceService, [NotNull] ILazy<IErrorListService> errorListService)
            : base(ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>(), errorListService, ServiceContainerCF.GetServiceLazy<IOutputWindowService>())
        {
            this.crossReferenceService = crossReferenceService;
        }

        public override Boolean Validate() => ValidateReferences();

        private Boolean ValidateReferences()
        {
            // ToList fetches the references once, so the emptiness check and the grouping work on
            // the same results.
            var legacyActionReferences = GetLegacyActionReferences().ToList();

            if (legacyActionReferences.Any() == false)
            {
                return true;
            }

            DetermineUniqueActionReferences( legacyActionReferences ).Each( AddValidationError );
            
            // Validation fails whenever legacy references exist, even though each entry is added
            // as a warning.
            return false;
        }

        /// <summary>
        /// Grouping is by TargetFullName. For example, three legacy references spread over two
        /// designers give two warnings, each for whichever reference the service returned first on
        /// that designer.
        /// </summary>
        private IEnumerable<IActionCrossReferenceItem> DetermineUniqueActionReferences([NotNull] IEnumerable<IActionCrossReferenceItem> legacyActionReferences) 
            => legacyActionReferences
                .GroupBy(a => a.TargetFullName) // Only show errors once for one designer
                .Select(g => g.First());

        private IEnumerable<IActionCrossReferenceItem> GetLegacyActionReferences() => crossReferenceService.Value.GetReferences<IActionCrossReferenceItem>(LegacyActionNames.getLegacyActionNames().ToArray());

        private static String GetLegacyActionErrorText([NotNull] IActionCrossReferenceItem action)
        {
            String legacyActionErrorText;
            // The settings cases point the user to the matching system-settings page. The print
            // cases match only when ActionParam is empty; with a parameter set they fall to the
            // default, as does any name not listed.
            switch (action.ActionName)
            {
                case PeldevioActionNames.OPEN_IP_SETTINGS:
                    legacyActionErrorText = String.Format(TextsIde.LegacyAction_Message,
                        TextsIde.ShowIpSettings, action.TargetFullName,
                        TextsIde.ShowSystemSettings, TextsIde.SystemSettingsNetwork);
                    break;

                case PeldevioActionNames.OPEN_BACKLIGHT_SETTINGS:
                    legacyActionErrorText = String.Format(TextsIde.LegacyActionBacklight_Message,
                        TextsIde.ShowBacklightSettings, action.TargetFullName,
                        TextsIde.ShowSystemSettings, TextsIde.SystemSettingsDisplay);
                    break;
                
                case PeldevioActionNames.OPEN_SET_DATE_AND_TIME:
                    legacyActionErrorText = String.Format(TextsIde.LegacyAction_Message,
                        TextsIde.SetDateAndTime, action.TargetFullName,
                        TextsIde.ShowSystemSettings, TextsIde.SystemSettingsDateTime);
                    break;

                // These print messages name the designer by TargetDesignerName rather than
                // TargetFullName.
                case PeldevioActionNames.PRINT_RECIPE_INFO when action.ActionParam == String.Empty:
                    legacyActionErrorText = String.Format(TextsIde.LegacyActionParamInfoPrint, action.TargetDesignerName);
                    break;

                case PeldevioActionNames.PRINT_SCREEN when action.ActionParam == String.Empty:
                    legacyActionErrorText = String.Format(TextsIde.LegacyActionParamInfoPrintScreen, action.TargetDesignerName);
                    break;

                default:
                    legacyActionErrorText = String.Format(TextsIde.LegacyAction_GenericMessage, action.ActionName, action.TargetFullName);
                    break;
            }

            return legacyActionErrorText;
        }
        
        /// <summary>
        /// Every legacy reference is reported with isWarning set to true.
        /// </summary>
        private void AddValidationError(IActionCrossReferenceItem action)
            => ErrorListService.AddNewCompilerError(GetLegacyActionErrorText(action), isWarning: true );
    }
}
