using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools
{
    /// <summary>
    /// What the rename dialog shows and the name the user gives.
    /// </summary>
    public class RenameDialogViewModel : INotifyPropertyChanged
    {
        private string newName;

        public event PropertyChangedEventHandler PropertyChanged;

        public string OldName { get; set; }

        public string NewName
        {
            get { return this.newName; }
            set
            {
                this.newName = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.NewName)));
            }
        }

        public string InformationDescription { get; set; }

        public string DialogTitle { get; set; }
    }
}
