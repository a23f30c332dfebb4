/*
 * Records a cross-reference for each action named CHANGE_ACTIVE_CONTROLLERS that is found on a
 * designer target, looking inside multi-actions for their child actions. The finder's base name
 * and the exported provider's category name both come from the same resource string.
 */
using System;
using JetBrains.Annotations;
using System.ComponentModel.Composition;
using Core.Api.Actions.Interfaces;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;
using Peldevio.ApplicationFramework.Tools.CrossReference.Providers;


namespace Peldevio.ApplicationFramework.Tools.Action.CrossReference
{
    public class ChangeActiveControllersActionCrossReferenceFinder : ActionCrossReferenceFinder<IDesignerProjectItem>
    {
        public ChangeActiveControllersActionCrossReferenceFinder()
            : base(ChangeActiveControllersActionCrossReferenceProvider.CrossReferenceProviderName)
        {
        }

        protected override void FindReferences<TTarget, TSource>([NotNull] ICrossReferenceContainerSignature storageContainer, IAction action, [NotNull] object target,
            [NotNull] System.Action<TTarget, String, TSource> actionToPerform, String propertyPath = null)
        {
            // Special case MultiActions: Get actions
            if (action is IMultiAction multiAction)
            {
                // A multi-action records nothing itself; its child actions are handed to the
                // collection overload so that each child is checked on its own. The return stops
                // the multi-action from being matched by name below.
                FindReferences(storageContainer, multiAction.Actions, target, actionToPerform);
                return;
            }

            // The name is compared ordinally, so a match is exact and case-sensitive; any other
            // action is ignored.
            if (string.Equals(action.Name, PeldevioActionNames.CHANGE_ACTIVE_CONTROLLERS,
                    StringComparison.Ordinal) == false)
                return;

            var actionMethodInfo = action.ActionMethodInfo;
            // Only parameterless actions are expected here, and any ActionParameterInfo entry
            // raises an assertion that names the target and the event.
            if (actionMethodInfo.ActionParameterInfo.Count != 0)
            {
                var targetDesignerName = ElementHelper.GetFullName(target);
                Assert.Fail($"ActionParamInfo is not supported for action [{targetDesignerName}.{actionMethodInfo.EventName}");
            }

            // The reference keeps only the target, the action name and the event name; the other
            // arguments are left null.
            var item = CreateActionCrossReferenceItem(target, null, action.Name, actionMethodInfo.EventName, null, null);
            storageContainer.AddReference(item);

        }
    }

    [Export(typeof(ICrossReferenceProvider))]
    internal sealed class ChangeActiveControllersActionCrossReferenceProvider : DesignerCrossReferenceProvider<ChangeActiveControllersActionCrossReferenceFinder>
    {
        internal static string CrossReferenceProviderName => Properties.Resources.ActiveControllersCrossReferenceName;

        protected override string CategoryName => CrossReferenceProviderName;
    }
}
