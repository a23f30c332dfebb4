/*
 * Hosts the recipe export dialog and creates its view model. When the user confirms, it validates
 * the path, passes the chosen code page to its own encodings manager, sets the dialog result and
 * then runs the export. Nothing happens on confirm when validation fails or when the data context
 * is not an export view model.
 */
using System.CodeDom.Compiler;
using System.Windows.Controls;
using System.Windows.Markup;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Dialogs;
using Peldevio.ApplicationFramework.Common.EncodingsList;
using Peldevio.ApplicationFramework.Tools.ImportExport.Recipes.Interfaces;
//IInsertUsingDirectivesMarker

namespace Peldevio.ApplicationFramework.Tools.ImportExport.Recipes.Views
{
    /// <summary>
    /// Interaction logic for ExportRecipeDialog.xaml
    /// </summary>
    public partial class ExportRecipeDialog : DialogWindow
    {
        /// <summary>
        /// A separate manager from the one inside the view model, used here only to pass on the
        /// chosen code page when the user confirms.
        /// </summary>
        private readonly EncodingsListManager _encodingsListManager;

        public IExportRecipeDialogViewModel ViewModel => DataContext as IExportRecipeDialogViewModel;

        public ExportRecipeDialog()
        {
            _encodingsListManager = new EncodingsListManager();
            InitializeComponent();
            // Nothing else gives the dialog its view model, which ViewModel reads.
            DataContext = new ViewModels.ExportRecipeDialogViewModel();
        }

        protected override void SetDialogResult()
        {
            if (ViewModel == null)
            {
                return;
            }

            // A failed check returns without calling base, so the dialog result stays unset and no
            // export runs.
            if (ViewModel.ValidateRecipeImportSettings())
            {
                // Passes the chosen code page so the manager can update its encodings list when
                // that code page is a new choice. This happens before the export starts.
                _encodingsListManager.UpdateEncodingsListIfNewEncodingIsChosen(ViewModel.EncodingId.Value);
                base.SetDialogResult();
                
                ViewModel.PerformRecipeExport();
            }
        }
    }
}
