/*
 * Holds one setting, whether the mini toolbar appears automatically, and reports its changes
 * through INotifyPropertyChanged. The event is implemented explicitly over a private delegate
 * field, so subscribers must attach through the interface. The setter raises the event only when
 * the value actually changes.
 */
using System.ComponentModel;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.MiniToolbar
{
    public class MiniToolbarOptions : INotifyPropertyChanged
    {
        public MiniToolbarOptions()
        {
            showMiniToolbarAutomatic = false;
        }

        public override string ToString()
        {
            return TextsIde.MinitoolbarOptions;
        }

        #region Properties

        private bool showMiniToolbarAutomatic;
        private PropertyChangedEventHandler propertyChanged;

        [Description("Select if minitoolbar should be shown automatic when mouse is over object")]
        public bool ShowMiniToolbarAutomatic
        {
            get
            {
                return showMiniToolbarAutomatic;
            }
            set
            {
                // Assigning the current value does nothing, so setting false while already false
                // raises no event.
                if(showMiniToolbarAutomatic == value)
                {
                    return;
                }
                showMiniToolbarAutomatic = value;
                // The name passed must match the property name exactly, or listeners keyed on it
                // will miss the change.
                RaisePropertyChanged("ShowMiniToolbarAutomatic");
            }
        }
        #endregion

        #region INotifyPropertyChanged

        private void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers the delegate is null, and this early return avoids invoking it.
            if(propertyChanged == null)
            {
                return;
            }

            propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                this.propertyChanged += value;
            }
            remove
            {
                this.propertyChanged -= value;
            }
        }
        #endregion
    }
}
