/*
 * Internal contract that takes one global data item together with its list of script event infos
 * and handles them.
 */
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers
{
    internal interface IGlobalDataItemScriptHelper
    {
        void HandleGlobalDataItemScriptEventInfos(IGlobalDataItem globalDataItem, IList<GlobalDataItemScriptEventInfo> events);
    }
}
