/*
 * Warns once per build when any control has both a Visible or Enabled property link and an event
 * action. Cross-reference items are grouped by target control. The first group that has both kinds
 * of reference adds the warning and stops the scan. Validate always returns true, so this check
 * never blocks the build.
 */
namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using Core.Api.CrossReference;
    using Core.Api.ProjectValidation;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Resources.Texts;

    [Export(typeof(IProjectValidator))]
    public class WarnWhenEnableDynamicAndEventOnControlValidator : ProjectValidatorBase
    {
        /// <summary>
        /// Only the keys are matched, against each item's TargetPropertyName.
        /// </summary>
        private static readonly Dictionary<string, string> VisibilityAndEnableProperties = new Dictionary<string, string>(4)
        {
            { "Visible", Resources.Texts.TextsIde.Property_Visibility },
            { "Enabled", Resources.Texts.TextsIde.Property_IsEnabled },
        };

        private readonly ILazy<ICrossReferenceService> _crossReferenceService;

        public WarnWhenEnableDynamicAndEventOnControlValidator()
            : this(
                ServiceContainerCF.GetServiceLazy<ICrossReferenceService>())
        {
        }

        public WarnWhenEnableDynamicAndEventOnControlValidator(
            ILazy<ICrossReferenceService> crossReferenceService)
        {
            _crossReferenceService = crossReferenceService;
        }

        public override bool Validate()
        {
            var items = _crossReferenceService.Value.GetReferences<ICrossReferenceItem>();

            // Items with a null property name are dropped first. Otherwise ContainsKey would throw
            // on a null key and GroupBy would make a null-keyed group.
            var dynamicAndEventPropsGroup = items
                .Where(item => item.TargetFullName != null && item.TargetPropertyName != null)
                .GroupBy(item => item.TargetFullName);

            foreach (var propsGrouped in dynamicAndEventPropsGroup)
            {
                // For example, a group for "Screen1.Button1" holding a Visible item and an action
                // item with EventName "Click" passes both checks and raises the warning.
                if (!propsGrouped.Any(item => VisibilityAndEnableProperties.ContainsKey(item.TargetPropertyName)))
                {
                    continue;
                }

                if (propsGrouped.OfType<IActionCrossReferenceItem>().Any(item => item.EventName != null))
                {
                    ErrorListService.AddNewCompilerError(TextsIde.WarnWhenEnableDynamicAndEventOnControl, true);
                    // The break means several matching controls still produce only one warning.
                    break;
                }
            }

            return true;
        }
    }
}
