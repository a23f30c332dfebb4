using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels
{
    /// <summary>
    /// The ribbon's context tab for the actions of one event of the selected object: named by the
    /// event, titled by its description.
    /// </summary>
    public class ActionViewModel : IRibbonContextContainer, INotifyPropertyChanged
    {
        public ActionViewModel(string eventName, string eventDescription)
        {
            TabName = eventName;
            TabTitle = eventDescription;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string TabName { get; set; }

        public string ContextualTabGroupName { get; set; }

        public string TabTitle { get; }

        public string ContextualTabGroupTitle => ContextualTabGroupName;

        public string KeyTip => null;

        /// <summary>
        /// Tells the tab's bindings to read the values again.
        /// </summary>
        public void UpdateContent()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
        }
    }
}
