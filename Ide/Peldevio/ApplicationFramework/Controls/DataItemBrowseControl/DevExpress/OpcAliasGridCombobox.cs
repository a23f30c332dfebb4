using global::DevExpress.XtraEditors.Repository;

namespace Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DevExpress
{
    /// <summary>
    /// The grid cell editor of a tag's OPC alias; set up by the tags grid, which fills its choices.
    /// </summary>
    public class OpcAliasGridCombobox : RepositoryItemPopupContainerEdit
    {
        /// <summary>The controller whose aliases the editor offers; the tags grid sets it to the focused column's controller.</summary>
        public string ControllerName { get; set; }
    }
}
