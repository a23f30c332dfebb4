namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    using System.ComponentModel;
    using System.Windows;

    /// <summary>
    /// Lists the tags a controller change left invalid or unconnected.
    /// </summary>
    public partial class InvalidDataItemsDialog : Window
    {
        public InvalidDataItemsDialog()
        {
            this.InitializeComponent();
        }

        public IBindingList InvalidDataItems
        {
            get { return (IBindingList)this.m_InvalidDataItemsListBox.ItemsSource; }
            set { this.m_InvalidDataItemsListBox.ItemsSource = value; }
        }
    }
}
