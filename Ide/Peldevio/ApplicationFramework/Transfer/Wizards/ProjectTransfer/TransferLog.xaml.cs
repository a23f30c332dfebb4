using System.Collections.ObjectModel;

namespace Peldevio.ApplicationFramework.Transfer.Wizards.ProjectTransfer
{
  /// <summary>
  /// Shows the status lines of the current transfer; lines added to the log while it is open show
  /// at once.
  /// </summary>
  public partial class TransferLog
  {
    public TransferLog()
    {
      InitializeComponent();
    }

    public ObservableCollection<string> Log
    {
      get { return (ObservableCollection<string>)m_LogList.ItemsSource; }
      set { m_LogList.ItemsSource = value; }
    }
  }
}
