using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Controls.DataItemBrowseControl
{
    /// <summary>
    /// The drop-down of a data source selector: whether "use the connected tag" is chosen instead
    /// of a data item of the list.
    /// </summary>
    public class DataSourceSelectorDropDownViewModel : INotifyPropertyChanged
    {
        bool isUsingConnectedTag;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsUsingConnectedTag
        {
            get => isUsingConnectedTag;
            set
            {
                if (isUsingConnectedTag == value)
                    return;
                isUsingConnectedTag = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsUsingConnectedTag)));
            }
        }
    }
}
