/*
 * Code-behind for a dialog that shows an export view model and reports whether the user chose to
 * export.
 */
using System.Windows;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Controls;
using Texts = Peldevio.ApplicationFramework.Resources.Texts.CommandTextsIde;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
  public partial class ExportGapWindow : Window
  {
    public ExportGapWindow()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Chains to the parameterless constructor so the XAML is loaded before the DataContext is set
    /// for the bindings.
    /// </summary>
    public ExportGapWindow(ExportGapViewModel viewModel)
      : this()
    {
      this.DataContext = viewModel;
    }

    /// <summary>
    /// Setting DialogResult to true closes a window opened with ShowDialog and makes that call
    /// return true. WPF throws if the window was not shown modally.
    /// </summary>
    private void ExportBtn_Click(object sender, RoutedEventArgs e)
    {
      DialogResult = true;
    }
  }
}
