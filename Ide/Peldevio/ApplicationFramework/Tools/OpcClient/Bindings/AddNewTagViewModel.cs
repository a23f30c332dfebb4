namespace Peldevio.ApplicationFramework.Tools.OpcClient.Bindings
{
    using Core.Api.Service;
    using Core.Controls.Api.Bindings.DataSources;
    using Peldevio.ApplicationFramework.Controls.OpcClient.Bindings;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// The add-new-tag dialog's state: the name typed and, once the tag is added to the global
    /// controller, the binding source describing it.
    /// </summary>
    public class AddNewTagViewModel
    {
        public AddNewTagViewModel(string name)
        {
            this.Name = name;
        }

        public string Name { get; set; }

        public BindingSourceDescription Result { get; private set; }

        /// <summary>
        /// Adds a tag of the typed name to the global controller; a tag of that name that already
        /// exists is taken as it is. False when no tag stands under the name afterwards.
        /// </summary>
        internal bool AddTag()
        {
            IDataItemBase dataItem;
            ServiceContainerCF.GetService<IOpcClientServiceIde>().TryAddDataItem(this.Name, null, out dataItem);
            if (dataItem == null)
            {
                return false;
            }

            this.Result = DataItemBindingSourceDescription.Create(dataItem.Name, null);
            return true;
        }
    }
}
