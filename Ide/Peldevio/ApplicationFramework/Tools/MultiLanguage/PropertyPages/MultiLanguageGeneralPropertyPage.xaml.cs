/*
 * Property page that edits the general multi-language settings of an IMultiLanguageServer: the
 * data source bound as the current language tag, and two font template switches. Show casts the
 * property object to the server and builds a non-committing data source selector view model that
 * targets it. It then loads the server's current values into the view model and the two
 * checkboxes. Apply writes those values back: the selected binding source's full name becomes the
 * tag, and the expression name object kept from Show is handed back to the server and then
 * updated. Dispose releases the view model created in Show.
 */
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl;
using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DataSourcesObservers;
using Peldevio.ApplicationFramework.Controls.PropertySheet;
using Peldevio.ApplicationFramework.Interfaces;
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.PropertyPages
{
    public partial class MultiLanguageGeneralPropertyPage : PropertyPage
    {
        /// <summary>
        /// This dependency property lets the XAML bind to the selector view model. Its setter is
        /// private and is only used in Show.
        /// </summary>
        public static readonly DependencyProperty CurrentLanguageTagDataSourceSelectorViewModelProperty = DependencyProperty.Register("CurrentLanguageTagDataSourceSelectorViewModel",
            typeof (NonCommittingDataSourceSelectorViewModel), typeof (MultiLanguageGeneralPropertyPage));

        private IMultiLanguageServer m_MultiLanguageServer;
        /// <summary>
        /// This object is captured in Show and changed in Apply, so the same instance is passed
        /// back to the server.
        /// </summary>
        private IExpressionName m_CurrentLanguageExpressionName;

        public MultiLanguageGeneralPropertyPage()
        {
            InitializeComponent();
        }

        public NonCommittingDataSourceSelectorViewModel CurrentLanguageTagDataSourceSelectorViewModel
        {
            get { return (NonCommittingDataSourceSelectorViewModel)GetValue(CurrentLanguageTagDataSourceSelectorViewModelProperty); }
            private set { SetValue(CurrentLanguageTagDataSourceSelectorViewModelProperty, value); }
        }

        public override void Show(object propertyObject)
        {
            base.Show(propertyObject);
            m_MultiLanguageServer = propertyObject as IMultiLanguageServer;

            // This local is handed to the view model through a closure that returns the fixed name
            // "CurrentLanguageTag".
            string currentLanguageTagExpressionName = "CurrentLanguageTag";
            CurrentLanguageTagDataSourceSelectorViewModel = new NonCommittingDataSourceSelectorViewModel(new ActiveDesignerDataSourcesObserver(), () => currentLanguageTagExpressionName);

            // If propertyObject is not an IMultiLanguageServer, the cast above yields null and
            // this assertion fires, since the lines below dereference the server.
            Assert.IsNotNull(m_MultiLanguageServer, "Shouldn't call Show for this property page after setting CanChangeTarget to false.");

            IMultiLanguageServer[] targets = {m_MultiLanguageServer};
            CurrentLanguageTagDataSourceSelectorViewModel.UpdateTargets(targets, m_MultiLanguageServer);
            // The targets must be set first, because the selection is read from the primary
            // target, which is the server.
            CurrentLanguageTagDataSourceSelectorViewModel.UpdateSelectedBindingSourceDescriptionFromPrimaryTarget();

            m_CurrentLanguageExpressionName = m_MultiLanguageServer.CurrentLanguageExpressionName;
            CurrentLanguageTagDataSourceSelectorViewModel.ExpressionName = m_CurrentLanguageExpressionName.ExpressionName;

            m_FontTemplatesEnabled.IsChecked = m_MultiLanguageServer.FontTemplatesEnabled;
            // The checkbox shows the inverse value: checked means font templates are disabled for
            // system dialogs.
            m_FontTemplatesDisabledForSystemDialogs.IsChecked = !m_MultiLanguageServer.SystemDialogFontTemplatesEnabled;
        }

        public override void Apply()
        {
            base.Apply();
            // When no binding source is selected, both the tag and the expression name become
            // empty strings, which clears the binding.
            var expressionString = CurrentLanguageTagDataSourceSelectorViewModel.SelectedBindingSourceDescription == null ? "" : CurrentLanguageTagDataSourceSelectorViewModel.SelectedBindingSourceDescription.FullName;
            var tagName = CurrentLanguageTagDataSourceSelectorViewModel.SelectedBindingSourceDescription == null ? "" : CurrentLanguageTagDataSourceSelectorViewModel.ExpressionName;

            m_MultiLanguageServer.CurrentLanguageTag = expressionString;
            m_MultiLanguageServer.CurrentLanguageExpressionName = m_CurrentLanguageExpressionName;
            // The value is inverted back from the checkbox, mirroring Show.
            m_MultiLanguageServer.SystemDialogFontTemplatesEnabled = !m_FontTemplatesDisabledForSystemDialogs.IsChecked.Value;
            m_MultiLanguageServer.FontTemplatesEnabled = m_FontTemplatesEnabled.IsChecked.Value;

            // This updates the instance captured in Show. When no source is selected, tagName is
            // empty.
            m_CurrentLanguageExpressionName.ExpressionName = tagName;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // The null check covers Dispose running before Show has created the view model.
            if (disposing && CurrentLanguageTagDataSourceSelectorViewModel != null)
                CurrentLanguageTagDataSourceSelectorViewModel.Dispose();
        }
    }
}
