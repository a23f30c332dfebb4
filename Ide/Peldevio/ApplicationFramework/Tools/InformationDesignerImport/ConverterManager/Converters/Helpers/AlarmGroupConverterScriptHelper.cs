/*
 * Generates script code for one alarm group on the first root-component project item that has a
 * designer document. For each non-empty signal name it first adds a private method that sets that
 * signal. It then adds handlers for the group's ControlShown, LoadComplete and ControlHidden
 * events, plus Unloaded when both signals are given, and hooks each one up through the script
 * event service. All edits go into one ScriptHelper built from the document's script text, and the
 * result is written back once, at the end of whichever branch runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Core.Api.Service;
using Core.Api.Utilities;

using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers
{
    public partial class AlarmGroupConverterScriptHelper : IAlarmSummarySignalScriptHelper<IAlarmGroup>
    {
        private const string Tab = "\t";

        /// <summary>
        /// Resolved only when signals are handled, so constructing the helper does not resolve the
        /// finder service.
        /// </summary>
        private readonly ILazy<IProjectItemFinder> _projectItemFinderLazy;
        /// <summary>
        /// Starts every generated event handler script and is followed by a newline and one or two
        /// lines built from auxiliary method names.
        /// </summary>
        private readonly string EventHandlerPrefix = "\t";

        #region Constructor - Destructor

        /// <summary>
        /// Takes the finder lazily from the service container and chains to the private
        /// constructor.
        /// </summary>
        public AlarmGroupConverterScriptHelper()
            : this(ServiceContainerCF.GetServiceLazy<IProjectItemFinder>())
        {
        }

        private AlarmGroupConverterScriptHelper(ILazy<IProjectItemFinder> projectItemFinderLazy)
        {
            _projectItemFinderLazy = projectItemFinderLazy;
        }

        #endregion

        #region public methods

        /// <summary>
        /// A null or empty signal name turns that signal off; when both are off, no branch runs and
        /// the script text is not written back.
        /// </summary>
        void IAlarmSummarySignalScriptHelper<IAlarmGroup>.HandleActiveAndUnAcknowledgeSignals(IAlarmGroup alarmGroup, string activeSignalName, string unAcknowledgeSignalName)
        {
            var setActiveSignals = !string.IsNullOrEmpty(activeSignalName);
            var setUnAcknowledgeSignals = !string.IsNullOrEmpty(unAcknowledgeSignalName);

            // This lookup runs before the signal names are checked. First throws if no
            // root-component item has a designer document, even when both names are empty.
            var screenWrapper = _projectItemFinderLazy.Value.GetProjectItems(typeof(Core.Component.Api.ComponentModel.RootComponent)).First(item => item.DesignerDocument != null);
            var scriptEventService = screenWrapper.DesignerHost.GetService<IScriptEventService>();
            // Edits build up in this helper, and the designer document keeps its old script text
            // until one of the branches assigns ScriptText.
            var scriptHelper = new ScriptHelper(Resources.CodeFilePattern, screenWrapper.DesignerDocument.ScriptText);

            // Only the combined case also wires the Unloaded event, so it is tested before the
            // single-signal cases.
            if (setActiveSignals && setUnAcknowledgeSignals)
            {
                HandleActiveSignals(alarmGroup.Name, activeSignalName, scriptHelper);
                HandleUnAcknowledgeSignals(alarmGroup.Name, unAcknowledgeSignalName, scriptHelper);
                // Events are handled after both signal methods have been added to the same helper.
                HandleActiveAndUnAcknowledgeSignalsEvents(alarmGroup, scriptHelper, scriptEventService);
                screenWrapper.DesignerDocument.ScriptText = scriptHelper.ScriptText;
                return;
            }
            if (setUnAcknowledgeSignals)
            {
                HandleUnAcknowledgeSignals(alarmGroup.Name, unAcknowledgeSignalName, scriptHelper);
                HandleUnAcknowledgeSignalsEvents(alarmGroup, scriptHelper, scriptEventService);
                screenWrapper.DesignerDocument.ScriptText = scriptHelper.ScriptText;
                return;
            }
            if (setActiveSignals)
            {
                HandleActiveSignals(alarmGroup.Name, activeSignalName, scriptHelper);
                HandleActiveSignalsEvents(alarmGroup, scriptHelper, scriptEventService);
                screenWrapper.DesignerDocument.ScriptText = scriptHelper.ScriptText;
            }
        }

        /// <summary>
        /// ControlShown and ControlHidden get lines for both auxiliary names, LoadComplete gets the
        /// active one only, and Unloaded gets the unacknowledged one only. For group "G",
        /// ControlShown gets the prefix, then one line for G's active auxiliary name and one for
        /// its unacknowledged auxiliary name.
        /// </summary>
        private void HandleActiveAndUnAcknowledgeSignalsEvents(IAlarmGroup alarmGroup, ScriptHelper scriptHelper, IScriptEventService scriptEventService)
        {
            var controlShownEventHandlerScript = EventHandlerPrefix + Environment.NewLine +
               Resources.PrivateMethodDeclPrefix + GetActiveSignalAuxiliaryMethodName(alarmGroup.Name) + Environment.NewLine +
               Resources.PrivateMethodDeclPrefix + GetUnAcknowledgeSignalAuxiliaryMethodName(alarmGroup.Name);

            var loadCompleteEventHandlerScript = EventHandlerPrefix + Environment.NewLine +
               Resources.PrivateMethodDeclPrefix + GetActiveSignalAuxiliaryMethodName(alarmGroup.Name);

            var controlHiddenEventHandlerScript = EventHandlerPrefix + Environment.NewLine +
               Resources.PrivateMethodDeclPrefix + GetActiveSignalAuxiliaryMethodName(alarmGroup.Name) + Environment.NewLine +
               Resources.PrivateMethodDeclPrefix + GetUnAcknowledgeSignalAuxiliaryMethodName(alarmGroup.Name);

            var unloadedEventHandlerScript = EventHandlerPrefix + Environment.NewLine +
               Resources.PrivateMethodDeclPrefix + GetUnAcknowledgeSignalAuxiliaryMethodName(alarmGroup.Name);

            HandleAlarmGroupCodeEvents(alarmGroup, "ControlShown", controlShownEventHandlerScript, scriptHelper, scriptEventService);
            HandleAlarmGroupCodeEvents(alarmGroup, "LoadComplete", loadCompleteEventHandlerScript, scriptHelper, scriptEventService);
            HandleAlarmGroupCodeEvents(alarmGroup, "ControlHidden", controlHiddenEventHandlerScript, scriptHelper, scriptEventService);
            HandleAlarmGroupCodeEvents(alarmGroup, "Unloaded", unloadedEventHandlerScript, scriptHelper, scriptEventService);
        }

        /// <summary>
        /// All three scripts are identical, so the three handlers differ only by event. Unloaded is
        /// not wired in this case.
        /// </summary>
        private void HandleUnAcknowledgeSignalsEvents(IAlarmGroup alarmGroup, ScriptHelper scriptHelper, IScriptEventService scriptEventService)
        {
            var initUnAcknowledgedEventHandlerScript = EventHandlerPrefix + Environment.NewLine +
                              Resources.PrivateMethodDeclPrefix + GetUnAcknowledgeSignalAuxiliaryMethodName(alarmGroup.Name);

            var setUnAcknowledgedEventHandlerScript = EventHandlerPrefix + Environment.NewLine +
                              Resources.PrivateMethodDeclPrefix + GetUnAcknowledgeSignalAuxiliaryMethodName(alarmGroup.Name);

            var unsetUnAcknowledgeEventHandlerScript = EventHandlerPrefix + Environment.NewLine +
                              Resources.PrivateMethodDeclPrefix + GetUnAcknowledgeSignalAuxiliaryMethodName(alarmGroup.Name);

            HandleAlarmGroupCodeEvents(alarmGroup, "ControlShown", setUnAcknowledgedEventHandlerScript, scriptHelper, scriptEventService);
            HandleAlarmGroupCodeEvents(alarmGroup, "LoadComplete", initUnAcknowledgedEventHandlerScript, scriptHelper, scriptEventService);
            HandleAlarmGroupCodeEvents(alarmGroup, "ControlHidden", unsetUnAcknowledgeEventHandlerScript, scriptHelper, scriptEventService);
        }

        /// <summary>
        /// Mirrors the unacknowledged-only case with the active auxiliary name, and leaves Unloaded
        /// unwired.
        /// </summary>
        private void HandleActiveSignalsEvents(IAlarmGroup alarmGroup, ScriptHelper scriptHelper, IScriptEventService scriptEventService)
        {
            var initActiveEventHandlerScript = EventHandlerPrefix + Environment.NewLine +
               Resources.PrivateMethodDeclPrefix + GetActiveSignalAuxiliaryMethodName(alarmGroup.Name);

            var setActiveEventHandlerScript = EventHandlerPrefix + Environment.NewLine +
               Resources.PrivateMethodDeclPrefix + GetActiveSignalAuxiliaryMethodName(alarmGroup.Name);

            var unsetActiveEventHandlerScript = EventHandlerPrefix + Environment.NewLine +
               Resources.PrivateMethodDeclPrefix + GetActiveSignalAuxiliaryMethodName(alarmGroup.Name);

            HandleAlarmGroupCodeEvents(alarmGroup, "ControlShown", setActiveEventHandlerScript, scriptHelper, scriptEventService);
            HandleAlarmGroupCodeEvents(alarmGroup, "LoadComplete", initActiveEventHandlerScript, scriptHelper, scriptEventService);
            HandleAlarmGroupCodeEvents(alarmGroup, "ControlHidden", unsetActiveEventHandlerScript, scriptHelper, scriptEventService);
        }

        /// <summary>
        /// The handler name is the group name, the event postfix and the event name; for group "G"
        /// and "LoadComplete" that is "G" + postfix + "LoadComplete". The handler is added to the
        /// script text, then hooked up on the alarm group under the same name, so the two names
        /// always match.
        /// </summary>
        private static void HandleAlarmGroupCodeEvents(IAlarmGroup alarmGroup, string eventName, string script, ScriptHelper scriptHelper, IScriptEventService scriptEventService)
        {
            var method = alarmGroup.Name + Resources.AlarmGroupEventNamePostfix + eventName;

            scriptHelper.AddEventHandler(scriptEventService.GetEventDescriptor(alarmGroup, eventName), method, script);
            scriptEventService.HookupEvent(alarmGroup, eventName, method);
        }
        #endregion
        #region private methods
        /// <summary>
        /// The script puts resource fragments around the signal name and places the pair's Value
        /// ("SetObjectValue") in both parameter slots. The same pair is passed as the method's only
        /// parameter entry.
        /// </summary>
        private static void HandleActiveSignals(string alarmGroupName, string activeSignalName, ScriptHelper scriptHelper)
        {
            var activeSignalsParams = new KeyValuePair<string, string>("alarmContext", "SetObjectValue");

            var script = Resources.ActiveSignalsScriptStart + activeSignalName +
                Resources.ActiveSignalsScriptParameterStart + activeSignalsParams.Value +
                Resources.ActiveSignalsScriptParameterSeparator + activeSignalsParams.Value +
                Resources.ActiveSignalsScriptEnd;

            scriptHelper.AddPrivateMethod(GetActiveSignalsMethodName(alarmGroupName),
                script,
                new List<KeyValuePair<string, string>> { activeSignalsParams });
        }

        /// <summary>
        /// Same shape as the active-signal method, with "UnAcknowledgeAlarms" as the value in both
        /// parameter slots and as the parameter entry.
        /// </summary>
        private static void HandleUnAcknowledgeSignals(string alarmGroupName, string unAcknowledgeSignalName, ScriptHelper scriptHelper)
        {
            var unAcknowledgeSignalsParams = new KeyValuePair<string, string>("alarmContext", "UnAcknowledgeAlarms");

            var script = Resources.UnAcknowledgeSignalsScriptStart + unAcknowledgeSignalName +
                Resources.UnAcknowledgeSignalsScriptParameterStart + unAcknowledgeSignalsParams.Value +
                Resources.UnAcknowledgeSignalsScriptParameterSeparator + unAcknowledgeSignalsParams.Value +
                Resources.UnAcknowledgeSignalsScriptEnd;

            scriptHelper.AddPrivateMethod(GetUnAcknowledgeSignalsMethodName(alarmGroupName),
                script,
                new List<KeyValuePair<string, string>> { unAcknowledgeSignalsParams });
        }

        /// <summary>
        /// Event handler scripts refer to this auxiliary name, which is the signal method's name
        /// plus the auxiliary suffix.
        /// </summary>
        private static string GetUnAcknowledgeSignalAuxiliaryMethodName(string alarmGroupName)
        {
            return GetUnAcknowledgeSignalsMethodName(alarmGroupName) + Resources.AuxMethodsSelectedNamePrefix;
        }

        private static string GetUnAcknowledgeSignalsMethodName(string alarmGroupName)
        {
            // The name is built from the same pieces as the active-signal method name, plus an
            // "UnAcknowledge" part, so the two names differ for a given group.
            return Resources.ControlShownEvent + alarmGroupName + "UnAcknowledge" + Resources.SetMethodsSelectedNamePrefix;
        }
        /// <summary>
        /// Active-signal counterpart of the unacknowledged auxiliary name.
        /// </summary>
        private static string GetActiveSignalAuxiliaryMethodName(string alarmGroupName)
        {
            return GetActiveSignalsMethodName(alarmGroupName) + Resources.AuxMethodsSelectedNamePrefix;
        }

        /// <summary>
        /// For group "G" this gives ControlShownEvent + "G" + SetMethodsSelectedNamePrefix.
        /// </summary>
        private static string GetActiveSignalsMethodName(string alarmGroupName)
        {
            return Resources.ControlShownEvent + alarmGroupName + Resources.SetMethodsSelectedNamePrefix;
        }

        #endregion
    }
}
