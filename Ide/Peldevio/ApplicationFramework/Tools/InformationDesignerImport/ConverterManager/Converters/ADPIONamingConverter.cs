/*
 * Handles IO naming elements like the base converter, then also registers each created data item's
 * tag name in the repository through ConversionHelper.
 */
#region Usings

using Peldevio.ApplicationFramework.InformationDesignerImport.API;

#endregion

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    [ElementConverter("ADPIONaming")]
    public class ADPIONamingConverter : IONamingConverter
    {
        protected override void HandleCreatedDataItem(IImportDataItemLight dataItem, string tagName)
        {
            base.HandleCreatedDataItem(dataItem, tagName);
            // This call runs after the base handling, so the data item has already been through
            // the base steps before it is registered.
            ConversionHelper.AddTagNameToRepository(tagName, dataItem, false);
        }
    }
}
