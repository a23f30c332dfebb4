/*
 * Pairs a RelayCommand with a caption for a button. A setter raises a change notification only
 * when it receives a different value, and unlike the async variant this class carries no parameter
 * object.
 */
namespace TransferGUI.ViewModels.Controls;

class RelayCommandSmartViewModel : ObservableBase
{
    public RelayCommand Command
    {
        get => m_Command;
        set
        {
            if (Equals(m_Command, value))
                return;
            m_Command = value;
            RaisePropertyChanged("Command");
        }
    }
    private RelayCommand m_Command;

    public string Content
    {
        get => m_Content;
        set
        {
            if (m_Content == value)
                return;
            m_Content = value;
            RaisePropertyChanged("Content");
        }
    }
    private string m_Content;
}
