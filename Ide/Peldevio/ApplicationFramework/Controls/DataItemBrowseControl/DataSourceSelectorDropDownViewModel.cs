using System.ComponentModel;
using System.Windows;

namespace Peldevio.ApplicationFramework.Controls.DataItemBrowseControl
{
    /// <summary>
    /// The drop-down of a data source selector: whether "use the connected tag" is chosen instead
    /// of a data item of the list.
    /// </summary>
    public class DataSourceSelectorDropDownViewModel : INotifyPropertyChanged
    {
        bool isUsingConnectedTag;
        Visibility isUsingConnectedTagVisibility;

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

        /// <summary>
        /// Whether the "use the connected tag" choice is shown.
        /// </summary>
        public Visibility IsUsingConnectedTagVisibility
        {
            get => isUsingConnectedTagVisibility;
            set
            {
                if (isUsingConnectedTagVisibility == value)
                    return;
                isUsingConnectedTagVisibility = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsUsingConnectedTagVisibility)));
            }
        }
    }
}
