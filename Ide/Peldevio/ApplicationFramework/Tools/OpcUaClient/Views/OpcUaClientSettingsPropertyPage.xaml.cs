namespace Peldevio.ApplicationFramework.Tools.OpcUaClient.Views
{
    using Peldevio.ApplicationFramework.Controls.PropertySheet;
    using Peldevio.ApplicationFramework.Tools.OpcUaClient.ViewModels;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    /// <summary>
    /// Interaction logic for OpcUaClientSettingsPropertyPage.xaml
    /// </summary>
    public partial class OpcUaClientSettingsPropertyPage : PropertyPage
    {
        /// <summary>
        /// Same instance as the DataContext declared in the XAML, so it shares state with the page
        /// bindings.
        /// </summary>
        private readonly OpcUaClientSettingsPropertyPageViewModel viewModel;

        /// <summary>
        /// Creates a new instance of the <see cref="OpcUaClientSettingsPropertyPage"/> class.
        /// </summary>
        public OpcUaClientSettingsPropertyPage()
        {
            this.InitializeComponent();

            // Must follow InitializeComponent, which creates the view model from XAML and assigns
            // it as DataContext.
            this.viewModel = (OpcUaClientSettingsPropertyPageViewModel)this.DataContext;
        }

        /// <summary>
        /// Shows the property page contents
        /// </summary>
        /// <param name="propertyObject">Data source container</param>
        public override void Show(object propertyObject)
        {
            base.Show(propertyObject);
            // Loads the container's values into the view model each time the page is shown.
            this.viewModel.Initialize(propertyObject);
        }

        /// <summary>
        /// Validates the entered property values
        /// </summary>
        /// <returns>True, if the entered values are valid</returns>
        public override bool Validate()
        {
            // Delegates the accept decision to the view model.
            return this.viewModel.Validate();
        }

        /// <summary>
        /// Assigns the entered property values back to the data source container
        /// </summary>
        public override void Apply()
        {
            // Writes the view model state back to the data source container.
            this.viewModel.Apply();
        }
    }
}
