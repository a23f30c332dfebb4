/*
 * Resolves names through the global reference service to test whether a name is a global data item
 * and to report that item's data type as text. It also fetches the alias value shown in a given
 * grid cell. IsPeldevioAlias and GetGlobalDataType both go through GetGlobalDataItem, so each call
 * fetches the service again.
 */
namespace Peldevio.ApplicationFramework.Tools.Screen.Alias
{
    using System.Linq;
    using Core.Api.Service;
    using Peldevio.ApplicationFramework.Controls.Screen.Alias;
    using Common.Utilities;
    using Interfaces;

    internal class AliasHelper
    {
        internal static bool IsPeldevioAlias(string name)
        {
            return GetGlobalDataItem(name) != null;
        }

        internal static IGlobalDataItemBase GetGlobalDataItem(string name)
        {
            var globalReferenceService = ServiceContainerCF.GetService<Core.Api.GlobalReference.IGlobalReferenceService>();
            return globalReferenceService.GetObject<IGlobalDataItemBase>(name);
        }

        internal static AliasValue GetAliasValue(int row, DevExpress.XtraGrid.Columns.GridColumn column, Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridRowSelectionView view)
        {
            var instance = view.GetRow(row) as AliasInstance;
            if (instance == null)
            {
                return null;
            }

            // Uses an exact, case-sensitive match of Name to the column caption, and yields null
            // when no value matches.
            return instance.Values.FirstOrDefault(aliasValue => (aliasValue.Name.Equals(column.Caption)));
        }

        internal static string GetGlobalDataType(string name)
        {
            var gdi = GetGlobalDataItem(name);
            // An unknown name gives an empty string, not null.
            if (gdi == null) return string.Empty;

            return BEDATATYPEConverter.ConvertFromBEDATATYPE(gdi.GlobalDataTypeOrDataTypeIfDefault).ToString();
        }
    }
}
