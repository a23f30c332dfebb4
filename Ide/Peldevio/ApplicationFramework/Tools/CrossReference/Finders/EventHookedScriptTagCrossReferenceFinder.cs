using System;
using System.ComponentModel;
using System.Linq;
using Core.Api.CrossReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.Script;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{
    /// <summary>
    /// Generic cross reference finder for script tags
    /// </summary>
    public class EventHookedScriptTagCrossReferenceFinder : ScriptTagCrossReferenceFinderBase  
    {
        /// <summary>
        /// Gets the name of the category.
        /// </summary>
        public override string CategoryName => CrossReferenceTypes.EventHookScript.ToString();

        /// <summary>
        /// Finds the references.
        /// </summary>
        /// <param name="storageContainer">The storage container.</param>
        /// <param name="actionToPerform">The action to perform taking: the sub target which in this case would be the scripts file, the property name i.e. the event name, and the source.</param>
        /// <typeparam name="TTarget">The type of the target.</typeparam>
        /// <typeparam name="TSource">The type of the source.</typeparam>
        public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer, object target, Action<TTarget, string, TSource> actionToPerform)
        {
            // Targets other than a global controller add no references.
            if ((target as GlobalController) == null)
            {
                return;
            }

            var globalController = (GlobalController)target;

            // Single throws unless exactly one designer project item exists for the controller
            // type.
            var designerProjectItem = ServiceContainerCF.GetService<IProjectManager>().Project.GetDesignerProjectItems(globalController.GetType()).Single();
            var scriptFileName = ScriptFileHelper.GetScriptFileFullName(globalController);
            
            // Hooked events are read from the designer host's script event service, so only
            // handlers known to the open designer are found.
            var scriptService = designerProjectItem.DesignerHost.GetService<IScriptEventService>();

            foreach (GlobalDataItem dataItem in globalController.GlobalDataItems)
            {
                // Non-EventDescriptor entries are dropped; an empty result adds nothing for that
                // data item.
                EventDescriptor[] events = scriptService.GetHookedUpEvents(dataItem).OfType<EventDescriptor>().ToArray();
                for (int i = 0; i < events.Length; i++)
                {
                    EventDescriptor eventDescriptor = events[i];
                    // Each reference ties the script file to the event name and the tag's full
                    // name, one per hooked event.
                    storageContainer.AddReference(new CrossReferenceItem(scriptFileName, eventDescriptor.Name, dataItem.FullName));
                }
            }
        }
    }
}
