/*
 * Code-behind for a dialog that adds a COM port: it builds its view model from the ports already
 * in use, closes with a true DialogResult once the view model raises AddSucceeded, and lets the
 * left mouse button drag the window.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
  [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", 
    Justification = "The class inherits an auto generated base class which has many dependancies.")]
  public partial class AddComPortDialog
  {
    public AddComPortDialog(IEnumerable<int> usedPorts)
    {
      var viewModel = new AddComPortDialogViewModel(usedPorts);

      viewModel.AddSucceeded += OnRequestClose;

      // Yes this is distasteful.
      // Assign the data context from the code behind to allow DI in the ViewModel.
      DataContext = viewModel;

      InitializeComponent();
      // Runs after InitializeComponent, since PortNumberTextBox is created by it.
      PortNumberTextBox.Focus();
    }

    void AddComPortDialog_MouseDown(object sender, MouseButtonEventArgs e)
    {
      if (e.ChangedButton == MouseButton.Left)
      {
        DragMove();
      }
    }

    void OnRequestClose()
    {
      DialogResult = true;
    }
  }
}
