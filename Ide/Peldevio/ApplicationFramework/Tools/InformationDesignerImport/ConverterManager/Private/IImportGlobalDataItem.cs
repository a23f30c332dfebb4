/*
 * Adds global data item settings to the light import item: always-active and non-volatile flags
 * plus action and script-event lists. Both lists are get-only, so callers change their contents
 * instead of replacing them.
 */
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Private
{
    public interface IImportGlobalDataItem : IImportDataItemLight
    {
        bool AlwaysActive { get; set; }
        List<GlobalDataItemActionInfo> ActionInfos { get; }
        IList<GlobalDataItemScriptEventInfo> ScriptEventInfos { get; }
        bool NonVolatile { get; set; }
    }
}
