/*
 * Records a Database-category cross reference from an action to the connection named in its
 * ConnectionName parameter. Only actions whose registered type is an IDatabaseImportExportService
 * qualify. A multi-action is handled by searching its child actions through the base overload. Any
 * other action must pass checks in order: known action info, present method info, an Object
 * reference type, a matching service type and a ConnectionName parameter. Failing any check adds
 * nothing. The item is built by the base class's CreateActionCrossReferenceItem.
 */
using Core.Api.Actions.Interfaces;
using Core.Api.CrossReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using System;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{
    public class DatabaseServiceActionCrossReferenceFinder : ActionCrossReferenceFinder<IDatabaseImportExportService>
    {
        /// <summary>
        /// Resolves the action service lazily from the service container. The lookup is therefore
        /// deferred until Value is first read.
        /// </summary>
        public DatabaseServiceActionCrossReferenceFinder()
            : this(ServiceContainerCF.GetServiceLazy<IActionService>())
        {

        }

        /// <summary>
        /// This overload lets a caller supply the action service. The base class receives the
        /// Database category name.
        /// </summary>
        public DatabaseServiceActionCrossReferenceFinder(Core.Api.Utilities.ILazy<IActionService> actionService)
            : base(CrossReferenceTypes.Database.ToString(), actionService)
        {

        }

        protected override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer, IAction action, object target, Action<TTarget, string, TSource> actionToPerform, string propertyPath = null)
        {
            // A multi-action carries no connection itself, so each of its child actions is
            // searched instead; the property path is passed on to them.
            if (action is IMultiAction multiAction)
            {
                FindReferences(storageContainer, multiAction.Actions, target, actionToPerform, propertyPath);
                // The multi-action itself is not recorded, only its children.
                return;
            }

            // An action name that the action service does not know yields null info, and nothing
            // is added.
            var actionInfo = m_ActionService.Value.GetActionInfo(action.Name);
            if (actionInfo == null)
            {
                return;
            }
            var method = action.ActionMethodInfo;
            if (method == null)
            {
                return;
            }
            if (method.ReferenceType != ReferenceType.Object)
            {
                return;
            }

            // The check uses the type registered in the action info, not the action instance.
            if (!typeof(IDatabaseImportExportService).IsAssignableFrom(actionInfo.ActionType))
            {
                return;
            }
            // The parameter name must match exactly. If the name appears more than once, the first
            // match is used.
            var connectionNameParameter = method.ActionParameterInfo.FirstOrDefault(p => p.ParameterName == "ConnectionName");
            if (connectionNameParameter == null)
            {
                return;
            }
            var connectionName = connectionNameParameter.Value.ToString();
            var item = CreateActionCrossReferenceItem(
                target, 
                connectionName,
                action.Name,
                method.EventName,
                method.ObjectPath ?? string.Empty,
                propertyPath);
            storageContainer.AddReference(item);
        }
    }
}
