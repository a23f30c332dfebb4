/*
 * Configures the project's alarm server from an imported SetupAlarm element. DoConvert first adds
 * an AlarmServer designer and looks up the server instance by its global name. It hands the active
 * and unacknowledged alarm signals to the script helper and binds the group-level signals. It then
 * copies the storage, summary-mode and backlight settings, and empties the server's alarm groups
 * before the base conversion runs. The backlight settings are written to the current project
 * rather than to the server.
 */
using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// Converts a SetupAlarm element from the IDE xml to a MIVENIX Converter
    /// </summary>
    [ElementConverter("SetupAlarm")]
    public class AlarmServerConverter : ConverterBase
    {
        /// <summary>
        /// Keys use the default case-sensitive comparer, so a mode value must match exactly; the
        /// stored text BubblingWithOverflow maps to the BubblingWithOverFlow member.
        /// </summary>
        private static readonly Dictionary<string, AlarmServerAlarmEventsState> _summaryStringToEnumMapping =
            new Dictionary<string, AlarmServerAlarmEventsState>()
                {
                    {"Stacking", AlarmServerAlarmEventsState.Stacking},
                    {"EventBubbling", AlarmServerAlarmEventsState.EventBubbling},
                    {"Bubbling", AlarmServerAlarmEventsState.Bubbling},
                    {"BubblingWithOverflow", AlarmServerAlarmEventsState.BubblingWithOverFlow},
                };

        private readonly Core.Api.Utilities.ILazy<IPropertyBinderFactory> _propertyBinderFactory;
        private readonly IAlarmSummarySignalScriptHelper<IAlarmServer> _alarmServerConverterScriptHelper;

        /// <summary>
        /// Default wiring: the binder factory comes lazily from the service container, and each
        /// converter gets a new script helper.
        /// </summary>
        public AlarmServerConverter()
            : this(Core.Api.Service.ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>(), new AlarmServerConverterScriptHelper())
        {
        }

        public AlarmServerConverter(Core.Api.Utilities.ILazy<IPropertyBinderFactory> propertyBinderFactory, IAlarmSummarySignalScriptHelper<IAlarmServer> alarmServerConverterScriptHelper)
        {
            _propertyBinderFactory = propertyBinderFactory;
            _alarmServerConverterScriptHelper = alarmServerConverterScriptHelper;
        }

        /// <summary>
        /// Executes the conversion logic
        /// </summary>
        protected override void DoConvert()
        {
            AddNewDesigner(typeof(Peldevio.ApplicationFramework.Tools.Alarm.AlarmServer), false, false);

            // The server is looked up by its global name only after the designer above has been
            // added.
            IAlarmServer alarmServer = GlobalReferenceService.GetObject<IAlarmServer>(MivenixNames.AlarmServer);

            string anaSignal = GetDataConnectionString(XmlElementNames.Ana_Alarm_Val);

            string alaSignal = GetDataConnectionString(XmlElementNames.CurrentAlarm);

            _alarmServerConverterScriptHelper.HandleActiveAndUnAcknowledgeSignals(alarmServer, anaSignal, alaSignal);

            AssignAlarmGroupSignal(alarmServer);

            AssignProperties(alarmServer);

            // Clear all alarm groups
            ClearAllAlarmGroup(alarmServer);

            base.DoConvert();
        }

        /// <summary>
        /// Removes every group the server holds at this point; DoConvert calls it after the
        /// bindings and property settings.
        /// </summary>
        private void ClearAllAlarmGroup(IAlarmServer alarmServer)
        {
            alarmServer.AlarmGroups.Clear();
        }

        private void AssignAlarmGroupSignal(IAlarmServer alarmServer)
        {
            AssignGroupActiveAlarm(alarmServer);
            AssignGroupUnAckAlarm(alarmServer);
        }

        private void AssignGroupActiveAlarm(IAlarmServer alarmServer)
        {
            string curAlaGroupSignal = GetDataConnectionString(XmlElementNames.CurrentAlarmGroup);

            // Without a connection for the current group, neither the binding nor the write action
            // is created.
            if (string.IsNullOrEmpty(curAlaGroupSignal))
            {
                return;
            }
            
            string curAlaGroupExpression = GetValue(XmlElementNames.CurrentAlarmGroup);

            // The tag name comes from the raw element value, while the binding uses the data
            // connection string; both are read from the same element.
            string curAlaGroupVarName = ConversionHelper.GetTagName(curAlaGroupExpression);

            // Bind the curAlaGroupSignal to AlarmServer.CurAlarmGroup
            IPropertyBinder binder = _propertyBinderFactory.Value.GetPropertyBinder(alarmServer);
            // If the factory gives no binder for the server, the binding is skipped, but the write
            // action below can still be added.
            if (null != binder)
            {
                var expressionConverter = binder.GetExpressionConverter(alarmServer, MivenixNames.AlarmGroupActiveDef);
                binder.BindToRealtimeDataItem(alarmServer, curAlaGroupSignal, MivenixNames.AlarmGroupActiveDef, expressionConverter);
            }

            // With modify rights, an action that writes the active alarm group is attached to the
            // tag's Modified event, guarded by a condition that the value equals one.
            if (GetValueAsBool(XmlElementNames.ModifyRights))
            {
                GlobalDataItemActionInfo curAlaGroupAddAction = new GlobalDataItemActionInfo()
                {
                    ActionName = IDEActionNames.WriteActiveAlarmGroup,
                    EventName = MivenixEventNames.Modified,
                    GlobalDataItemName = curAlaGroupVarName,
                    SourceName = curAlaGroupSignal,
                    ConditionInfo = new ActionConditionInfo()
                    {
                        ConditionOperator = System.CodeDom.CodeBinaryOperatorType.ValueEquality,
                        ConditionValue = MivenixValues.One
                    }
                };

                // Each conversion appends one more action to the tag's action list; existing
                // entries are not checked.
                ConversionHelper.GetTagWithGlobalDataItemProperties(curAlaGroupVarName).ActionInfos.Add(curAlaGroupAddAction);
            }
        }

        private void AssignGroupUnAckAlarm(IAlarmServer alarmServer)
        {
            string conditionValue = GetDataConnectionString(XmlElementNames.UnAckAlarmGroup);
            // Unlike the active-group case, only a binding is made here and no write action is
            // created.
            if (!string.IsNullOrEmpty(conditionValue))
            {
                // Bind the curAlaGrpSignal to AlarmServer.NotAckAvarmGroup
                IPropertyBinder binder = _propertyBinderFactory.Value.GetPropertyBinder(alarmServer);
                if (null != binder)
                {
                    var expressionConverter = binder.GetExpressionConverter(alarmServer, MivenixNames.AlarmGroupUnAckDef);
                    binder.BindToRealtimeDataItem(alarmServer, conditionValue, MivenixNames.AlarmGroupUnAckDef, expressionConverter);
                }
            }
        }

        private void AssignProperties(IAlarmServer alarmServer)
        {
            // Set StoreType to Not Stored if Storage is False in original xml
            bool isStorageActive = GetValueAsBool(XmlElementNames.Storage);
            alarmServer.StoreType = isStorageActive ? StoreTypes.Stored : StoreTypes.NotStored;

            var alarmSummariesComponentModeValue = GetValue(XmlElementNames.AlarmSummariesComponentMode);
            AlarmServerAlarmEventsState alarmEventsState;
            // An empty or unknown mode leaves SummaryAlarmComponentMode at whatever value the
            // server already has.
            if (!string.IsNullOrEmpty(alarmSummariesComponentModeValue)
                    && _summaryStringToEnumMapping.TryGetValue(alarmSummariesComponentModeValue, out alarmEventsState))
            {
                alarmServer.SummaryAlarmComponentMode = alarmEventsState;
            }


            // A missing value is treated as empty, so ToLower is never called on null.
            var value = GetValue(XmlElementNames.BacklightControl)??string.Empty;
            
            var propertyValue = value.ToLower();
            IProject project = ProjectManager.Project;
            // Both flags are compared case-insensitively against the same lower-cased value, so
            // the matching constant decides which option is on, and any other value turns both
            // flags off.
            project.AutomaticallyTurnOfBacklight = propertyValue == XmlElementValues.BacklightControlEnable.ToLower();
            project.KeepBacklightOnIfNotifierWindowIsVisible = propertyValue == XmlElementValues.BacklightControlEnableIfAlarmNotifierPopup.ToLower();
        }
    }
}
