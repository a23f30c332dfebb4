/*
 * Reports actions attached to a screen's design elements whose event name is not a valid action
 * event for that element. The public FindReferences only proceeds when the target is a
 * ScreenWindow whose service provider is an IDesignerHost. It then walks every element of the root
 * screen designer, and the private overload checks each element's action list, adding at most one
 * cross-reference item per element. The exported provider class registers this finder under the
 * action cross-reference category.
 */
using Peldevio.ApplicationFramework.Common.Actions;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Screen;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;
using Peldevio.ApplicationFramework.Tools.CrossReference.Providers;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign;
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows;
using Core.Api.Actions.Interfaces;
using Core.Api.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.Action.CrossReference
{
    public class InvalidActionCrossReferenceFinder : ActionCrossReferenceFinder<Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Screen>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidActionCrossReferenceFinder" /> class.
        /// </summary>
        public InvalidActionCrossReferenceFinder() : base(Properties.Resources.CrossReferenceCategory_Action)
        {
        }

        /// <inheritdoc cref="CrossReferenceFinder{Screen}.FindReferences"/>
        public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer,
            object target, Action<TTarget, string, TSource> actionToPerform)
        {
            // Any other target, or a window without a designer host, yields no references and
            // raises no error.
            if (!(target is ScreenWindow screenWindow) 
                || !(screenWindow.ServiceProvider is IDesignerHost designerHost))
            {
                return;
            }

            // The cast assumes the host's root component is a Screen; any other root type throws
            // InvalidCastException.
            var screen = (Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Screen)designerHost.RootComponent;

            foreach (var frameworkElement in screen.ScreenRootDesigner.Elements)
            {
                // The actionToPerform callback is not passed on; found items go only into
                // storageContainer.
                FindReferences(storageContainer, frameworkElement);
            }
        }

        private void FindReferences(ICrossReferenceContainerSignature storageContainer,
            FrameworkElement frameworkElement)
        {
            ActionList actions = ActionProperties.GetActions(frameworkElement);
            if (actions == null)
            {
                return;
            }

            // The return inside the loop stops after the first invalid action, so an element with
            // three bad actions gets one entry, which names the first.
            foreach (var action in actions.Where(a => !ActionEventsHelper.IsValidActionEvent(frameworkElement, a.ActionMethodInfo.EventName)))
            {
                AddReference(storageContainer, action, frameworkElement);
                return;
            }
        }

        private void AddReference(ICrossReferenceContainerSignature storageContainer, IAction action, object target)
        {
            var sourceName = GetFullName(action.ActionMethodInfo);
            // A null full name is replaced with an empty string, as is a null ObjectPath below, so
            // the item never carries null for these values.
            if (sourceName == null)
            {
                sourceName = string.Empty;
            }

            var actionMethodInfo = action.ActionMethodInfo;
            var item = CreateActionCrossReferenceItem(target, sourceName, action.Name, actionMethodInfo.EventName,
                actionMethodInfo.ObjectPath ?? string.Empty, string.Empty);

            storageContainer.AddReference(item);
        }
    }

    [Export(typeof(ICrossReferenceProvider))]
    internal sealed class InvalidActionCrossReferenceProvider : DesignerCrossReferenceProvider<InvalidActionCrossReferenceFinder>
    {
        protected override string CategoryName => Properties.Resources.CrossReferenceCategory_Action;
    }
}
