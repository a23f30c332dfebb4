namespace Peldevio.ApplicationFramework.Tools.ProjectManager.UpgradeAssistant
{
    using System.Windows;
    using System.Windows.Controls;

    using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Unsupported.Detector;

    /// <summary>
    /// View template selector for the list of unsupported features.
    /// </summary>
    public sealed class UnsupportedFeatureTemplateSelector : DataTemplateSelector
    {
        #region Fields

        private DataTemplate unsupportedFeatureRowTemplate;
        private DataTemplate unsupportedFeatureExpandedRowTemplate;
        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the DataTemplate to show a not expanded row.
        /// </summary>
        public DataTemplate UnsupportedFeatureRowTemplate
        {
            get { return this.unsupportedFeatureRowTemplate; }
            set { this.unsupportedFeatureRowTemplate = value; }
        }

        /// <summary>
        /// Gets or sets the DataTemplate to show an expanded row.
        /// </summary>
        public DataTemplate UnsupportedFeatureExpandedRowTemplate
        {
            get { return this.unsupportedFeatureExpandedRowTemplate; }
            set { this.unsupportedFeatureExpandedRowTemplate = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Selects a proper template based on the unsupported feature's state.
        /// </summary>
        /// <param name="item">The unsupported feature object.</param>
        /// <param name="container">The UI container.</param>
        /// <returns>The template for the unsupported feature's state.</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var unsupportedFeature = item as IUnsupportedFeature;
            if (unsupportedFeature != null)
            {
                // The explicit comparison with true treats both false and a null value, if the
                // property is nullable, as not expandable.
                if (unsupportedFeature.IsDialogTextExpandable == true)
                {
                    return this.UnsupportedFeatureExpandedRowTemplate;
                }
            }

            // Items that are not unsupported features also get the plain row template, which may
            // be null if none was set.
            return this.UnsupportedFeatureRowTemplate;
        }
        #endregion
    }
}
