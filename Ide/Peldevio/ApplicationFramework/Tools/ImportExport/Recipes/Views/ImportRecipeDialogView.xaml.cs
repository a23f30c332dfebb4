/*
 * Hosts the recipe import dialog and creates its view model. When the user confirms and validation
 * passes, it sets the dialog result, saves the settings and then runs the import, in that order. A
 * failed validation returns before any of these steps.
 */
using System.CodeDom.Compiler;
using System.Windows.Controls;
using System.Windows.Markup;
using Peldevio.ApplicationFramework.Common.Dialogs;
using Peldevio.ApplicationFramework.Tools.ImportExport.Recipes.Interfaces;
//IInsertUsingDirectivesMarker

namespace Peldevio.ApplicationFramework.Tools.ImportExport.Recipes.Views
{
    /// <summary>
    /// Interaction logic for ImportRecipeDialogView.xaml
    /// </summary>
    public partial class ImportRecipeDialogView : DialogWindow
    {
        public ImportRecipeDialogView()
        {
            InitializeComponent();
            // Nothing else gives the dialog its view model, which ViewModel reads.
            DataContext = new ViewModels.ImportRecipeDialogViewModel();
        }

        public IImportRecipeDialogViewModel ViewModel => DataContext as IImportRecipeDialogViewModel;

        /// <summary>
        /// ViewModel is used here without a null check, so the data context must be an import view
        /// model when the user confirms.
        /// </summary>
        protected override void SetDialogResult()
        {
            if (ViewModel.ValidateRecipeImportSettings())
            {
                base.SetDialogResult();
                // The settings are saved before the import runs.
                ViewModel.SaveSettings();
                ViewModel.PerformRecipeImport();
            }
        }

    }
}
