namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers
{
    public partial class AlarmGroupConverterScriptHelper
    {
        /// <summary>
        /// The script parts the helper writes the alarm group's signal methods and handlers from.
        /// No code in the repository shows them, so each stands for its own member name.
        /// </summary>
        private static class Resources
        {
            public const string CodeFilePattern = "CodeFilePattern";
            public const string PrivateMethodDeclPrefix = "PrivateMethodDeclPrefix";
            public const string AlarmGroupEventNamePostfix = "AlarmGroupEventNamePostfix";
            public const string ActiveSignalsScriptStart = "ActiveSignalsScriptStart";
            public const string ActiveSignalsScriptParameterStart = "ActiveSignalsScriptParameterStart";
            public const string ActiveSignalsScriptParameterSeparator = "ActiveSignalsScriptParameterSeparator";
            public const string ActiveSignalsScriptEnd = "ActiveSignalsScriptEnd";
            public const string UnAcknowledgeSignalsScriptStart = "UnAcknowledgeSignalsScriptStart";
            public const string UnAcknowledgeSignalsScriptParameterStart = "UnAcknowledgeSignalsScriptParameterStart";
            public const string UnAcknowledgeSignalsScriptParameterSeparator = "UnAcknowledgeSignalsScriptParameterSeparator";
            public const string UnAcknowledgeSignalsScriptEnd = "UnAcknowledgeSignalsScriptEnd";
            public const string AuxMethodsSelectedNamePrefix = "AuxMethodsSelectedNamePrefix";
            public const string ControlShownEvent = "ControlShownEvent";
            public const string SetMethodsSelectedNamePrefix = "SetMethodsSelectedNamePrefix";
        }
    }
}
