/*
 * Holds the names that link a global data item to an action, the triggering event and the source,
 * plus the condition attached to the action.
 */
namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    public class GlobalDataItemActionInfo
    {
        public string GlobalDataItemName { get; set; }

        public string ActionName { get; set; }

        public string EventName { get; set; }

        public string SourceName { get; set; }

        public ActionConditionInfo ConditionInfo { get; set; }
    }
}
