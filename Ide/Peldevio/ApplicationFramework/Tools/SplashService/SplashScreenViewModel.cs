/*
 * Holds the brand, version and status texts that the splash window binds to. Each setter stores
 * its value and raises PropertyChanged with its own property name, even when the value is
 * unchanged, so bound controls refresh on every assignment.
 */
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.SplashService
{
    public class SplashScreenViewModel : INotifyPropertyChanged
    {
        private string _MessageText;
        private string _BrandText;
        private string _VersionText;

        public string MessageText
        {
            get
            { return _MessageText; }
            set
            {
                _MessageText = value;
                OnPropertyChanged("MessageText");
            }
        }

        public string BrandText
        {
            get
            { return _BrandText; }
            set
            {
                _BrandText = value;
                OnPropertyChanged("BrandText");
            }
        }

        public string VersionText
        {
            get
            { return _VersionText; }
            set
            {
                _VersionText = value;
                OnPropertyChanged("VersionText");
            }
        }

        /// <summary>
        /// Raises the event only when a handler is attached; the passed name must match the
        /// property name exactly for bindings to update.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
