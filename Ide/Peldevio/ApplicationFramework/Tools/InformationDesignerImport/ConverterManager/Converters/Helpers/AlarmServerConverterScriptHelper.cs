/*
 * Generates script event handlers on an alarm server so that its active-alarm events update
 * summary and unacknowledged-count variables, then writes the result back into a designer
 * document's script. The interface entry point picks the first root-component project item that
 * has a designer document and wraps its script text in a ScriptHelper. It then chooses one of
 * three prepare methods, depending on which signal names are non-empty. Each prepare method builds
 * a list of event name, handler name and handler code entries and passes it to
 * HandleEventHandlerCollection, which adds each handler to the script and hooks it to the alarm
 * server's event. The edited script text is assigned back to the document only after all handlers
 * have been added.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;
using Core.Api.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers
{
    /// <summary>
    /// Provides methods to help with converting the alarm server summary and 
    /// acknowledge signal from Information Designer to Workstation
    /// </summary>
    public class AlarmServerConverterScriptHelper : IAlarmSummarySignalScriptHelper<IAlarmServer>
    {
        /// <summary>
        /// Groups the alarm server event to handle, the name of the generated handler method and
        /// the script lines placed in its body; instances live only inside one prepare call.
        /// </summary>
        private class EventHandlerInformation
        {
            public string EventName
            {
                get;
                set;
            }

            public string EventHandlerName
            {
                get;
                set;
            }

            public string EventHandlerCode
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Resolved on first use through Value, so the finder service is only requested when
        /// signals are handled, not at construction.
        /// </summary>
        private readonly ILazy<IProjectItemFinder> projectItemFinderLazy;

        /// <summary>
        /// Initializes a new instane of the <see cref="AlarmServerConverterScriptHelper"/>
        /// </summary>
        public AlarmServerConverterScriptHelper()
            : this(ServiceContainerCF.GetServiceLazy<IProjectItemFinder>())
        {
        }

        /// <summary>
        /// Takes the lazy finder so that the public constructor can supply it from the service
        /// container.
        /// </summary>
        private AlarmServerConverterScriptHelper(
            ILazy<IProjectItemFinder> projectItemFinderLazy)
        {
            this.projectItemFinderLazy = projectItemFinderLazy;
        }

        /// <summary>
        /// Main entry for script helper. Provides code to translate from Information Designer API
        /// to Workstation API with respect to the alarm server summary and acknowledge signal.
        /// </summary>
        /// <param name="alarmServer">The alarm server being processed</param>
        /// <param name="summary">The summary signal</param>
        /// <param name="acknowledge">The acknowledge signal</param>
        void IAlarmSummarySignalScriptHelper<IAlarmServer>.HandleActiveAndUnAcknowledgeSignals(
            IAlarmServer alarmServer,
            string summary,
            string acknowledge)
        {
            // Takes the first designer project item (as the global data item script helper looks screens up) that has a designer document; First throws if
            // none exists, so at least one such item must be present before any signals are
            // handled.
            var projectItem = this.projectItemFinderLazy.Value.GetProjectItems(typeof(Core.Component.Api.ComponentModel.RootComponent))
                .First(p => p.DesignerDocument != null);
            var documentText = projectItem.DesignerDocument.ScriptText;
            // The script is edited in memory through ScriptHelper; the document keeps its old text
            // until the final assignment below.
            var scriptHelper = new ScriptHelper(projectItem.Name, documentText);
            // The event service comes from the same project item's designer host, so descriptors
            // and hookups refer to the document whose script is being edited.
            var eventService = projectItem.DesignerHost
                .GetService<IScriptEventService>();
            var summaryNameHasValue = string.IsNullOrEmpty(summary) == false;
            var acknowledgeNameHasValue = string.IsNullOrEmpty(acknowledge) == false;

            // With neither name set there is nothing to generate, and the document script is left
            // untouched; the project item lookup above has already run by this point and would
            // have thrown if no item matched.
            if (summaryNameHasValue == false && acknowledgeNameHasValue == false)
            {
                return;
            }

            // Example: summary "Sum1" with an empty acknowledge sets only summaryNameHasValue, so
            // both checks fail and the final else runs PrepareSummaryEventHandler.
            if (acknowledgeNameHasValue && summaryNameHasValue)
            {
                HandleSummaryAndAcknowledgeEventHandlers(acknowledge, summary, alarmServer, scriptHelper, eventService);
            }
            else if (acknowledgeNameHasValue)
            {
                PrepareAcknowledgeEventHandler(acknowledge, alarmServer, scriptHelper, eventService);
            }
            else
            {
                PrepareSummaryEventHandler(summary, alarmServer, scriptHelper, eventService);
            }

            // Without this assignment the handlers added to the ScriptHelper would be discarded
            // along with it.
            projectItem.DesignerDocument.ScriptText = scriptHelper.ScriptText;
        }

        #region private methods for preparing event handler

        /// <summary>
        /// When both names are set, four handlers are generated: arrivals or updates and removals
        /// refresh both sSummary and nUnacks, while each count-changed event refreshes only its own
        /// variable. Example: summary "S" and acknowledge "A" give the first handler two lines
        /// joined by CRLF, assigning sSummary from S_ and nUnacks from A_.
        /// </summary>
        private static void HandleSummaryAndAcknowledgeEventHandlers(
            string acknowledgeEventName,
            string summaryEventName,
            IAlarmServer alarmServer,
            ScriptHelper scriptHelper,
            IScriptEventService eventService)
        {
            var eventHandlers = new List<EventHandlerInformation>();

            eventHandlers.Add(new EventHandlerInformation
            {
                EventName = "ActiveAlarmsArrivedOrUpdated",
                EventHandlerName = "OnActiveAlarmsArrivedOrUpdated",
                EventHandlerCode = "sSummary" + " = " + summaryEventName +
                "_.GetValue(Assets.ISA18;Variables.Local).Value\r\n" +
                "nUnacks" + " = " + acknowledgeEventName +
                "_.GetValue(Assets.ISA18;Variables.Local).Value"
            });

            eventHandlers.Add(new EventHandlerInformation
            {
                EventName = "ActiveAlarmsCountChanged",
                EventHandlerName = "OnActiveAlarmsCountChanged",
                EventHandlerCode = "sSummary" + " = " + summaryEventName +
                "_.GetValue(Assets.ISA18;Variables.Local).Value"
            });

            eventHandlers.Add(new EventHandlerInformation
            {
                EventName = "ActiveAlarmUnacknowledgedCountChanged",
                EventHandlerName = "OnActiveAlarmUnacknowledgedCountChanged",
                EventHandlerCode = "nUnacks" + " = " + acknowledgeEventName +
                "_.GetValue(Assets.ISA18;Variables.Local).Value"
            });

            eventHandlers.Add(new EventHandlerInformation
            {
                EventName = "ActiveAlarmsRemoved",
                EventHandlerName = "OnActiveAlarmsRemoved",
                EventHandlerCode = "sSummary" + " = " + summaryEventName +
                "_.GetValue(Assets.ISA18;Variables.Local).Value\r\n" +
                "nUnacks" + " = " + acknowledgeEventName +
                "_.GetValue(Assets.ISA18;Variables.Local).Value"
            });

            HandleEventHandlerCollection(eventHandlers, alarmServer, eventService, scriptHelper);
        }

        /// <summary>
        /// Writes only nUnacks, reading from the acknowledge name with an underscore suffix, and
        /// hooks three events; ActiveAlarmsRemoved is handled only when both names are set.
        /// </summary>
        private static void PrepareAcknowledgeEventHandler(
            string eventName,
            IAlarmServer alarmServer,
            ScriptHelper scriptHelper,
            IScriptEventService eventService)
        {
            var eventHandlers = new List<EventHandlerInformation>();

            eventHandlers.Add(new EventHandlerInformation
            {
                EventName = "ActiveAlarmsArrivedOrUpdated",
                EventHandlerName = "OnActiveAlarmsArrivedOrUpdated",
                EventHandlerCode = "nUnacks" + " = " + eventName +
                "_.GetValue(Assets.ISA18;Variables.Local).Value"
            });

            eventHandlers.Add(new EventHandlerInformation
            {
                EventName = "ActiveAlarmsCountChanged",
                EventHandlerName = "OnActiveAlarmsCountChanged",
                EventHandlerCode = "nUnacks" + " = " + eventName +
                "_.GetValue(Assets.ISA18;Variables.Local).Value"
            });

            eventHandlers.Add(new EventHandlerInformation
            {
                EventName = "ActiveAlarmUnacknowledgedCountChanged",
                EventHandlerName = "OnActiveAlarmUnacknowledgedCountChanged",
                EventHandlerCode = "nUnacks" + " = " + eventName +
                "_.GetValue(Assets.ISA18;Variables.Local).Value"
            });

            HandleEventHandlerCollection(eventHandlers, alarmServer, eventService, scriptHelper);
        }

        /// <summary>
        /// Mirrors the acknowledge case but writes sSummary, including from the
        /// unacknowledged-count event, so the summary is refreshed on any of the three events.
        /// </summary>
        private static void PrepareSummaryEventHandler(
            string eventName,
            IAlarmServer alarmServer,
            ScriptHelper scriptHelper,
            IScriptEventService eventService)
        {
            var eventHandlers = new List<EventHandlerInformation>();

            eventHandlers.Add(new EventHandlerInformation
            {
                EventName = "ActiveAlarmsArrivedOrUpdated",
                EventHandlerName = "OnActiveAlarmsArrivedOrUpdated",
                EventHandlerCode = "sSummary" + " = " + eventName +
                "_.GetValue(Assets.ISA18;Variables.Local).Value"
            });

            eventHandlers.Add(new EventHandlerInformation
            {
                EventName = "ActiveAlarmsCountChanged",
                EventHandlerName = "OnActiveAlarmsCountChanged",
                EventHandlerCode = "sSummary" + " = " + eventName +
                "_.GetValue(Assets.ISA18;Variables.Local).Value"
            });

            eventHandlers.Add(new EventHandlerInformation
            {
                EventName = "ActiveAlarmUnacknowledgedCountChanged",
                EventHandlerName = "OnActiveAlarmUnacknowledgedCountChanged",
                EventHandlerCode = "sSummary" + " = " + eventName +
                "_.GetValue(Assets.ISA18;Variables.Local).Value"
            });

            HandleEventHandlerCollection(eventHandlers, alarmServer, eventService, scriptHelper);
        }

        /// <summary>
        /// For each entry, first adds the handler method to the script using the event's
        /// descriptor, then hooks the alarm server event to that handler name. The same
        /// EventHandlerName goes to both calls, so the hookup names the method that was just
        /// generated.
        /// </summary>
        private static void HandleEventHandlerCollection(
            IEnumerable<EventHandlerInformation> eventHandlers,
            IAlarmServer alarmServer,
            IScriptEventService eventService,
            ScriptHelper scriptHelper)
        {
            foreach (var eventHandler in eventHandlers)
            {
                scriptHelper.AddEventHandler(
                    eventService.GetEventDescriptor(alarmServer, eventHandler.EventName),
                    eventHandler.EventHandlerName,
                    eventHandler.EventHandlerCode);

                // Hook event
                eventService.HookupEvent(
                    alarmServer,
                    eventHandler.EventName,
                    eventHandler.EventHandlerName);
            }
        }

        #endregion
    }
}
