/*
 * Reports actions that the legacy action service either marks as legacy or returns parameter info
 * for, adding one cross-reference item for each such action. The service comes through a lazy
 * wrapper, fetched from the service container by default or injected through the second
 * constructor, and its Value is first read during FindReferences. A multi-action is not reported
 * itself; its child actions are handed to the FindReferences overload that takes an action
 * collection. The exported provider registers this finder under the action category.
 */
using System;
using System.ComponentModel.Composition;
using System.Resources;
using Peldevio.ApplicationFramework.Common.Actions;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;
using Peldevio.ApplicationFramework.Tools.CrossReference.Providers;
using Core.Api.Actions.Interfaces;
using Core.Api.CrossReference;
using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Action.CrossReference
{
    public class LegacyActionCrossReferenceFinder : ActionCrossReferenceFinder<IDesignerProjectItem>
    {
        private readonly ILazy<ILegacyActionService> legacyActionService;

        public LegacyActionCrossReferenceFinder()
            : this(ServiceContainerCF.GetServiceLazy<ILegacyActionService>())
        {
        }

        public LegacyActionCrossReferenceFinder(ILazy<ILegacyActionService> legacyActionService)
            : base(Properties.Resources.CrossReferenceCategory_Action)
        {
            // Rejecting null here lets FindReferences read legacyActionService.Value without a
            // null check.
            Assert.IsNotNull(legacyActionService, "legacyActionService is null.");

            this.legacyActionService = legacyActionService;
        }

        /// <inheritdoc cref="ActionCrossReferenceFinder{IDesignerProjectItem}.FindReferences"/>
        protected override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer, IAction action, object target,
            Action<TTarget, string, TSource> actionToPerform, string propertyPath = null)
        {
            if (action is IMultiAction && action is IMultiAction multiAction)
            {
                FindReferences<TTarget, TSource>(storageContainer, multiAction.Actions, target, actionToPerform);
                return;
            }

            // The parameter info is fetched first because it serves both as part of the filter and
            // as the text stored in the item.
            var actionInfo = legacyActionService.Value.LegacyActionParameterInfoValue(action);
            // An action is skipped only when both tests fail: one that is not legacy but has info
            // "x" is still reported, and a legacy action with null info is reported with null
            // info.
            if (!legacyActionService.Value.IsLegacyAction(action) && actionInfo == null)
            {
                return;
            }

            var actionMethodInfo = action.ActionMethodInfo;
            if (actionMethodInfo == null)
            {
                return;
            }

            // The source name and the last argument are passed as null here, whereas the
            // invalid-action finder passes empty strings.
            var item = CreateActionCrossReferenceItem(target, null, action.Name, actionMethodInfo.EventName,
                actionInfo, null);

            storageContainer.AddReference(item);
        }
    }

    [Export(typeof(ICrossReferenceProvider))]
    internal sealed class LegacyActionCrossReferenceProvider : DesignerCrossReferenceProvider<LegacyActionCrossReferenceFinder>
    {
        /// <inheritdoc />
        protected override string CategoryName => Properties.Resources.CrossReferenceCategory_Action;
    }
}
