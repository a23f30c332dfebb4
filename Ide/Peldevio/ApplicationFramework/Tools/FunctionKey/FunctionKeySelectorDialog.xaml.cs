/*
 * Builds the function-key selector dialog and binds it to the view model it is given, so the XAML
 * bindings read that model.
 */
using Peldevio.ApplicationFramework.Common.Dialogs;
using System.Windows;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Tools.FunctionKey
{
    public partial class FunctionKeySelectorDialog : DialogWindow
    {
        #region Constructors

        public FunctionKeySelectorDialog(FunctionKeySelectorViewModel functionKeySelectorViewModel)
        {
            InitializeComponent();
            this.MakeMainWindowOwner();

            // Set last, after the XAML is loaded and the owner is set.
            this.DataContext = functionKeySelectorViewModel;
        }

        #endregion
    }
}
