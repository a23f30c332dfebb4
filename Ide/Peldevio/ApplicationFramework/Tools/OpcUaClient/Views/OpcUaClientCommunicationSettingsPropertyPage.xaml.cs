namespace Peldevio.ApplicationFramework.Tools.OpcUaClient.Views
{
    using Peldevio.ApplicationFramework.Controls.PropertySheet;
    using Peldevio.ApplicationFramework.Tools.OpcUaClient.ViewModels;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    /// <summary>
    /// Interaction logic for OpcUaClientCommunicationSettingsPropertyPage.xaml.
    /// </summary>
    public partial class OpcUaClientCommunicationSettingsPropertyPage : PropertyPage
    {
        /// <summary>
        /// The view model instance is the one declared as DataContext in the XAML, so the bindings
        /// and this field share state.
        /// </summary>
        private readonly OpcUaClientCommunicationSettingsPropertyPageViewModel viewModel;

        /// <summary>
        /// Creates a new instance of the <see cref="OpcUaClientCommunicationSettingsPropertyPage"/> class.
        /// </summary>
        public OpcUaClientCommunicationSettingsPropertyPage()
        {
            this.InitializeComponent();

            // InitializeComponent must run first; before it the DataContext is not yet set and
            // this cast would store null.
            this.viewModel = (OpcUaClientCommunicationSettingsPropertyPageViewModel)this.DataContext;
        }

        /// <summary>
        /// Shows the property page contents
        /// </summary>
        /// <param name="propertyObject">Data source container</param>
        public override void Show(object propertyObject)
        {
            base.Show(propertyObject);
            // Runs after the base page has handled the object; a container that is not an
            // IDataSourceContainer leaves the fields at their current values.
            this.viewModel.Initialize(propertyObject);
        }

        /// <summary>
        /// Validates the entered property values
        /// </summary>
        /// <returns>True, if the entered values are valid</returns>
        public override bool Validate()
        {
            // The page is valid only when the view model reports valid; it shows its own error
            // message on failure.
            return this.viewModel.Validate();
        }

        /// <summary>
        /// Assigns the entered property values back to the data source container
        /// </summary>
        public override void Apply()
        {
            this.viewModel.Apply();
        }
    }
}
