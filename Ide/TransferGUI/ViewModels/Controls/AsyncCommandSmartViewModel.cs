/*
 * Holds an async command together with a button caption and a parameter object so a view can bind
 * all three. Each setter ignores a value equal to the stored one. Otherwise it stores the value
 * and raises a change notification under the property's name.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace TransferGUI.ViewModels.Controls;

class AsyncCommandSmartViewModel : ObservableBase
{
    public IAsyncCommand Command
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
    private IAsyncCommand m_Command;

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

    public object CommandParameters
    {
        get => m_CommandParameters;
        set
        {
            if (Equals(m_CommandParameters, value))
                return;
            m_CommandParameters = value;
            RaisePropertyChanged("CommandParameters");
        }
    }
    private object m_CommandParameters;
}
