/*
 * Carries the details of a script event on a global data item: the event, method, body text,
 * source and an error message.
 */
namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    public class GlobalDataItemScriptEventInfo
    {
        public string EventName { get; set; }

        public string MethodName { get; set; }

        public string Body { get; set; }

        public string SourceName { get; set; }

        public string ErrorMessage { get; set; }
    }
}
