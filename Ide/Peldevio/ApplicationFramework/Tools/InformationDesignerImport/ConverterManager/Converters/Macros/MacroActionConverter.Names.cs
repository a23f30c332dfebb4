namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Macros
{
    /// <summary>
    /// The older designer's element names and values the macro action converter reads.
    /// </summary>
    public partial class MacroActionConverter
    {
        // The I/O action and the macro action a button or key runs, and the I/O events it runs
        // them on, as ConverterTagConstants names them for the older designer's buttons.
        private const string SetBitCommand = ConverterTagConstants.ButtonIOAction;
        private const string MacroCommand = ConverterTagConstants.ButtonMacro;
        private const string WmSetHigh = ConverterTagConstants.ButtonIOSetEvent;
        private const string WmSetLow = ConverterTagConstants.ButtonIOResetEvent;
        private const string WTrigger = ConverterTagConstants.ButtonIOToggleEvent;
        private const string WmCopyValue = ConverterTagConstants.ButtonIOSetAnalogEvent;
        private const string WmTriggerDown = ConverterTagConstants.ButtonIODecAnalogEvent;
        private const string WmTriggerUp = ConverterTagConstants.ButtonIOIncAnalogEvent;
        private const string WmSetHighWaitLow = ConverterTagConstants.ButtonIOMomentaryEvent;
        private const string WmSetInputAnalog = ConverterTagConstants.ButtonIOInputAnalogEvent;

        // The macros' container (registered as such with the discarding converter) and a macro's
        // command element.
        private const string MacroRoot = ConverterTagConstants.MacrosContainer;
        private const string Command = ConverterTagConstants.MacroCommandElementName;

        // The block number that stands for "the previous screen": no block has a negative number.
        private const int ActionPreviousScreen = -1;

        // No code in the repository shows these names, so each stands for its own member name.
        private const string ActionCommand = "ActionCommand";
        private const string ActionDestinationScreen = "ActionDestinationScreen";
        private const string ActionMacro = "ActionMacro";
        private const string ActionXmlInformation = "ActionXmlInformation";
        private const string MacroXmlInformation = "MacroXmlInformation";
        private const string BracedEventType = "BracedEventType";
        private const string LanguageSwitchCommand = "LanguageSwitchCommand";
        private const string CancelCommand = "CancelCommand";
        private const string ChangeScreenCommand = "ChangeScreenCommand";
        private const string PreviousScreenCommand = "PreviousScreenCommand";
        private const string CreateTextCommand = "CreateTextCommand";
        private const string MoveOperatorCommand = "MoveOperatorCommand";
        private const string MakeScreenshotCommand = "MakeScreenshotCommand";
        private const string StartReportPrintCommand = "StartReportPrintCommand";
        private const string StartMacroCommand = "StartMacroCommand";
        private const string PrintAlarmCommand = "PrintAlarmCommand";
        private const string DataTypeUin = "DataTypeUin";
        private const string DataTypeUins = "DataTypeUins";
        private const string DataTypeDwrd = "DataTypeDwrd";
        private const string DataTypeDwds = "DataTypeDwds";
        private const string DataTypeReal = "DataTypeReal";
        private const string DataTypeReals = "DataTypeReals";
        private const string DataTypeFloat = "DataTypeFloat";
        private const string ObjectTypeData = "ObjectTypeData";
        private const string SetBitCommandAttributeA = "SetBitCommandAttributeA";
        private const string SetBitCommandAttributeB = "SetBitCommandAttributeB";
        private const string SingleMacro = "SingleMacro";
        private const string MacroNo = "MacroNo";
        private const string CommandEventTypeAttribute = "CommandEventTypeAttribute";
        private const string CommandEventTypeNode = "CommandEventTypeNode";
        private const string CommandDataTypeNode = "CommandDataTypeNode";
        private const string CommandKeyCodeNode = "CommandKeyCodeNode";
        private const string CommandType = "CommandType";
        private const string CommandKeyIoEvent = "CommandKeyIoEvent";
        private const string CommandAddressNode = "CommandAddressNode";
        private const string CommandData = "CommandData";
        private const string XdCommandTypeScreen = "XdCommandTypeScreen";
        private const string XdCommandTypeIo = "XdCommandTypeIo";
    }
}
