/*
 * Pairs a caption with a RelayCommand so a wizard page can show one button per entry. The caption
 * raises change notification, while the command is fixed once the constructor sets it.
 */
using System.ComponentModel;

namespace ValleNia.Wizard
{
    public class WizardCommandViewModel : NotifyPropertyChangedBase
    {

        #region Constructors

        public WizardCommandViewModel(string displayName, RelayCommand command)
        {
            DisplayName = displayName;
            Command = command;
        }

        #endregion

        #region Public Properties

        public RelayCommand Command { get; private set; }

        private string m_DisplayName;

        public string DisplayName
        {
            get
            {
                return m_DisplayName;
            }
            set
            {
                m_DisplayName = value;
                // Raises the notification on every assignment, even when the value is unchanged.
                OnPropertyChanged("DisplayName");
            }
        }

        #endregion
    }
}
