/*
 * Records a cross-reference item for each screen action whose method refers to its target by alias
 * name. Multi-actions are first flattened into their child actions. The reference name is the
 * method's full name, prefixed with the owning screen's name when the target is a framework
 * element that sits on a screen. Each item goes into the storage container the caller passes in.
 */
using System.Windows;
using Core.Api.Actions.Interfaces;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{

    public class ActionAliasCrossReferenceFinder : ActionCrossReferenceFinder<IDatabaseImportExportService>
    {
        public ActionAliasCrossReferenceFinder()
            : base(CrossReferenceTypes.ScreenActionAlias.ToString())
        {
        }

        protected override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer, IAction action, object target, System.Action<TTarget, string, TSource> actionToPerform, string propertyPath = null)
        {
            var redirectVariableActionCanBe = action as IMultiAction;
            if (redirectVariableActionCanBe != null)
            {
                // A multi-action is not recorded itself. Only its child actions are passed on, and
                // the early return keeps the wrapper from adding an item of its own.
                FindReferences(storageContainer, redirectVariableActionCanBe.Actions, target, actionToPerform, propertyPath);
                return;
            }

            // Actions unknown to the action service, actions without method info, and methods that
            // do not reference by alias name all return without adding anything.
            var actionInfo = m_ActionService.Value.GetActionInfo(action.Name);
            if (actionInfo == null) return;

            var method = action.ActionMethodInfo;
            if (method == null) return;
            if (method.ReferenceType != ReferenceType.AliasName) return;

            var referenceName = GetFullName(method) ?? string.Empty;
            var actionTarget = target as FrameworkElement;
            if (actionTarget != null)
            {
                var screenName = ElementHelper.GetScreenName(actionTarget);
                if (string.IsNullOrEmpty(screenName) == false)
                {
                    // Example: screen "Main" and full name "Alarm.Ack" give "Main.Alarm.Ack". A
                    // null full name was turned into an empty string above, giving "Main.".
                    referenceName = screenName + @"." + referenceName;

                }
            }

            IActionCrossReferenceItem actionCrossReference;


            // A null object path is stored as an empty string.
            actionCrossReference = CreateActionCrossReferenceItem(target, referenceName, action.Name,
                method.EventName, method.ObjectPath ?? string.Empty, propertyPath);

            storageContainer.AddReference(actionCrossReference);
        }
    }
}
