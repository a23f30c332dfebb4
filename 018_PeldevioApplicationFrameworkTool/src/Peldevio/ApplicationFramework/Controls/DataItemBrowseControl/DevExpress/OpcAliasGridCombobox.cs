using global::DevExpress.XtraEditors.Repository;

namespace Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DevExpress
{
    /// <summary>
    /// The grid cell editor of a tag's OPC alias; set up by the tags grid, which fills its choices.
    /// </summary>
    public class OpcAliasGridCombobox : RepositoryItemPopupContainerEdit
    {
    }
}
