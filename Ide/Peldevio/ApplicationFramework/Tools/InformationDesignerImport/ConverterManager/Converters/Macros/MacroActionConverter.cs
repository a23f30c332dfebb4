/*
 * Converts one imported action element into editor actions through an IMacroActionHandler, which
 * both supplies event names, messages and converter context and receives every created action.
 * Convert dispatches on the action's command. Simple commands map straight to a fixed action UUID
 * on the press event, and screen commands become jump actions. Set-bit commands go through
 * SetDataItemProperty and macro commands through AddMacro. Both of those paths end in SetAction,
 * which maps an IO event type to one or two bit or value actions and runs the supplied value
 * parser only for the value-carrying event types.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Macros
{
    public partial class MacroActionConverter : NonRootConverter
    {
        /// <summary>
        /// Sink for every action this converter creates; its Converter is also handed to the base
        /// class as shared conversion context.
        /// </summary>
        private readonly IMacroActionHandler mMacroActionHandler;

        public MacroActionConverter(IMacroActionHandler handler)
            : base(handler.Converter)
        {
            mMacroActionHandler = handler;
        }

        /// <summary>
        /// Unknown commands create no action and only log a warning that names the command text.
        /// </summary>
        public void Convert()
        {
            var command = GetValue(ActionCommand, true);

            switch (command)
            {
                case LanguageSwitchCommand: mMacroActionHandler.CreateAndAddAction(ConverterConstants.ChangeDisplayLanguageActionUuid, mMacroActionHandler.PressEventName, null, null); break;
                case CancelCommand: mMacroActionHandler.CreateAndAddAction(ConverterConstants.CancelActionUuid, mMacroActionHandler.PressEventName, null, null); break;
                case ChangeScreenCommand:
                    var number = GetValueAsInt(ActionDestinationScreen);
                    mMacroActionHandler.SetJumpAction(number);
                    break;
                // Unlike ChangeScreenCommand, no screen number is parsed here; the fixed
                // ActionPreviousScreen value is handed to SetJumpAction.
                case PreviousScreenCommand: mMacroActionHandler.SetJumpAction(ActionPreviousScreen); break;
                case SetBitCommand: SetDataItemProperty(); break;
                case MacroCommand: AddMacro(); break;
                case CreateTextCommand: mMacroActionHandler.CreateAndAddAction(CreateTextCommand, mMacroActionHandler.PressEventName, null, null); break;
                case MoveOperatorCommand: mMacroActionHandler.CreateAndAddAction(ConverterConstants.MoveOperatorActionUuid, mMacroActionHandler.PressEventName, null, null); break;
                case MakeScreenshotCommand: mMacroActionHandler.CreateAndAddAction(ConverterConstants.ScreenshotActionUuid, mMacroActionHandler.PressEventName, null, null); break;
                // These three commands still create their action, then log an error built from the
                // RecipeActionRequired text and the action UUID; the import carries on afterwards.
                case StartReportPrintCommand:
                    mMacroActionHandler.CreateAndAddAction(ConverterConstants.StartReportPrintActionUuid, mMacroActionHandler.PressEventName, null, null);
                    ConverterManager.ImportLogger.LogError(string.Format(TextsIde.RecipeActionRequired, ConverterConstants.StartReportPrintActionUuid));
                    break;
                case StartMacroCommand:
                    mMacroActionHandler.CreateAndAddAction(ConverterConstants.StartMacroActionUuid, mMacroActionHandler.PressEventName, null, null);
                    ConverterManager.ImportLogger.LogError(string.Format(TextsIde.RecipeActionRequired, ConverterConstants.StartMacroActionUuid));
                    break;
                case PrintAlarmCommand:
                    mMacroActionHandler.CreateAndAddAction(ConverterConstants.PrintAlarmMessageActionUuid, mMacroActionHandler.PressEventName, null, null);
                    ConverterManager.ImportLogger.LogError(string.Format(TextsIde.RecipeActionRequired, ConverterConstants.PrintAlarmMessageActionUuid));
                    break;
                default: ConverterManager.ImportLogger.LogWarning(mMacroActionHandler.CouldNotResolveActionErrorMsg + ActionXmlInformation + command); break;
            }
        }

        /// <summary>
        /// Picks a parser from the data-type key and returns the result boxed as the action's
        /// value. Dwrd/Dwds parse as hex, so "FF" gives 255 and "10" gives 16. Real, Reals and
        /// Float give a double, and any other key, null included, falls back to an int parse.
        /// </summary>
        private object GetValueAsNumeric(string dataType, string value, string address = null)
        {
            switch (dataType)
            {
                case DataTypeUin:
                case DataTypeUins:
                    return GetValueAsUInt(value, address, 0, true);
                case DataTypeDwrd:
                case DataTypeDwds:
                    return GetValueAsUInt(value, address, 0, true, NumberStyles.HexNumber);
                case DataTypeReal:
                case DataTypeReals:
                case DataTypeFloat:
                    return GetValueAsDouble(value, address);
                default:
                    return GetValueAsInt(value, address, 0, true);
            }
        }

        /// <summary>
        /// Binds the data item before reading the address, then hands GetDataItemValue over as a
        /// delegate so the value is parsed only if the handler's IoEvent needs one.
        /// </summary>
        private void SetDataItemProperty()
        {
            mMacroActionHandler.SetDataItemBinding(ObjectTypeData);

            var address = GetDataConnectionString(ObjectTypeData, null);
            var eventType = mMacroActionHandler.IoEvent;
            var missingEventTypeMsg = mMacroActionHandler.CouldNotResolveEventTypeErrorMsg;

            SetAction(address, eventType, GetDataItemValue, missingEventTypeMsg);
        }

        private void SetValues(string address, string eventType, string value, string missingEventTypeMsg)
        {
            // Wrapped in a lambda so parsing waits until SetAction needs a value; the data type
            // comes from the address's own suffix.
            System.Func<object> valueFunc = () => GetValueAsNumeric(IoAddressParser.GetDataTypeSuffix(address), value, eventType);

            SetAction(address, eventType, valueFunc, missingEventTypeMsg);
        }

        private void SetAction(string address, string originalEventType, System.Func<object> valueParser, string missingEventTypeMsg)
        {
            // An empty or null address ends here silently: no action is added and nothing is
            // logged.
            if (string.IsNullOrEmpty(address))
                return;

            switch (originalEventType)
            {
                case WmSetHigh:
                    mMacroActionHandler.CreateAndAddAction(ConverterConstants.SetBitActionUuid, mMacroActionHandler.PressEventName, address, null);
                    break;
                case WmSetLow:
                    mMacroActionHandler.CreateAndAddAction(ConverterConstants.ResetBitActionUuid, mMacroActionHandler.PressEventName, address, null);
                    break;
                case WTrigger:
                    mMacroActionHandler.CreateAndAddAction(ConverterConstants.ToggleBitActionUuid, mMacroActionHandler.PressEventName, address, null);
                    break;
                // Only these three event types call valueParser, so a malformed value can affect
                // the import only for copy, decrease and increase.
                case WmCopyValue:
                    mMacroActionHandler.CreateAndAddAction(ConverterConstants.CopyVariableValueActionUuid, mMacroActionHandler.PressEventName, address, valueParser());
                    break;
                case WmTriggerDown:
                    mMacroActionHandler.CreateAndAddAction(ConverterConstants.DecreaseVariableValueActionUuid, mMacroActionHandler.PressEventName, address, valueParser());
                    break;
                case WmTriggerUp:
                    mMacroActionHandler.CreateAndAddAction(ConverterConstants.IncreaseVariableValueActionUuid, mMacroActionHandler.PressEventName, address, valueParser());
                    break;
                // Produces two actions on one address, set on the down event and reset on the up
                // event, so the bit stays high only while pressed.
                case WmSetHighWaitLow:
                    mMacroActionHandler.CreateAndAddAction(ConverterConstants.SetBitActionUuid, mMacroActionHandler.DownEventName, address, null);
                    mMacroActionHandler.CreateAndAddAction(ConverterConstants.ResetBitActionUuid, mMacroActionHandler.UpEventName, address, null);
                    break;
                // The handler does its own setup here; the address and the value parser are not
                // used.
                case WmSetInputAnalog:
                    mMacroActionHandler.SetupInputAnalog();
                    break;
                default:
                    ConverterManager.ImportLogger.LogWarning(missingEventTypeMsg + BracedEventType + originalEventType);
                    break;
            }
        }

        private void AddMacro()
        {
            // Searches the whole owner document: the first MacroRoot element, then the first
            // SingleMacro child whose MacroNo text equals the number exactly, so "01" does not
            // match "1".
            var xmlMacroNo = GetValue(ActionMacro, true);
            var xmlMacro = XmlNode?.OwnerDocument?.GetElementsByTagName(MacroRoot).Item(0).GetXElement()?.Elements(SingleMacro).FirstOrDefault(param =>
            {
                var element = param.Element(MacroNo);
                return element != null && element.Value.Equals(xmlMacroNo);
            });
            // A macro number with no matching macro logs a warning and adds no actions.
            if (xmlMacro == null)
            {
                ConverterManager.ImportLogger.LogWarning(TextsIde.InformationDesignerImportMacrosEmptyMacro);
                return;
            }

            // Sorting uses the attribute's text value; commands keep
            // document order only among equal keys, since OrderBy is stable.
            var commandXElements = xmlMacro.Elements(Command).OrderBy(a => (string)a.Attribute(CommandEventTypeAttribute));

            // Each command is flattened into named values before the switch; XmlCmd, the command's
            // first child node, is the context for the address and data lookups below.
            foreach (var cmd in commandXElements.Select(xCmd =>
            {
                var cmdEventTypeNodeValue = xCmd.Element(CommandEventTypeNode)?.Value;
                var cmdDataTypeNodeValue = xCmd.Element(CommandDataTypeNode)?.Value;
                var cmdKeyCodeNodeValue = xCmd.Element(CommandKeyCodeNode)?.Value;
                var cmdTypeNodeValue = xCmd.Element(CommandType)?.Value;
                var xmlCmd = xCmd.GetXmlNode().ChildNodes.Item(0);
                var cmdIoEvent = xCmd.Element(CommandKeyIoEvent)?.Value;

                return new
                {
                    EventType = cmdEventTypeNodeValue,
                    DataType = cmdDataTypeNodeValue,
                    KeyCode = cmdKeyCodeNodeValue,
                    Type = cmdTypeNodeValue,
                    XmlCmd = xmlCmd,
                    Command = cmdIoEvent
                };
            }))
            {
                switch (cmd.EventType)
                {
                    // KeyCode goes through int.Parse, so a missing or non-numeric key code throws
                    // instead of logging; the number is turned into a screen name that becomes the
                    // action's target.
                    case XdCommandTypeScreen:
                        mMacroActionHandler.CreateAndAddAction(ConverterConstants.ChangeDisplayActionUuid, mMacroActionHandler.PressEventName, GetScreenNameFromBlockNumber(int.Parse(cmd.KeyCode)), null);
                        break;
                    case XdCommandTypeIo:
                    {
                        var address = GetValue(CommandAddressNode, false, cmd.XmlCmd);
                        var dataType = GetValue(CommandData, false, cmd.XmlCmd);
                        var dataConnectionString = ConversionHelper.GetDataConnectionString(dataType, address);

                        // For IO commands the data-type node's value is used as the event type and
                        // the Type node as the raw value, matching the event names SetAction
                        // switches on.
                        var eventType = cmd.DataType;
                        var missingEventTypeMsg = TextsIde.CouldNotResolveMacroEventType;
                        SetValues(dataConnectionString, eventType, cmd.Type, missingEventTypeMsg);
                        break;
                    }
                    default:
                        ConverterManager.ImportLogger.LogWarning(TextsIde.CouldNotResolveMacroEventType + MacroXmlInformation + cmd.DataType);
                        break;
                }

                // Logged for every command with a non-empty IO-event node, whether or not the
                // switch above created an action.
                if (!string.IsNullOrEmpty(cmd.Command))
                    ConverterManager.ImportLogger.LogWarning(string.Format(TextsIde.InformationDesignerImportMacrosExternalCommand, cmd.Command));
            }
        }

        /// <summary>
        /// The TakeRight(4) result of attribute A is the data-type key for GetValueAsNumeric;
        /// attribute B supplies the value text, and its name is passed as the third argument.
        /// </summary>
        private object GetDataItemValue()
        {
            return GetValueAsNumeric(GetValue(SetBitCommandAttributeA, true).TakeRight(4), GetValue(SetBitCommandAttributeB, true), SetBitCommandAttributeB);
        }
    }
}
