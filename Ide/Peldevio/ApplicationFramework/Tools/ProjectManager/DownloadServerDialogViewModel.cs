namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    using Peldevio.ApplicationFramework.Common.Commands;
    using Peldevio.ApplicationFramework.Common.Data;

    /// <summary>
    /// Implementation of the ViewModel for download server dialog.
    /// </summary>
    internal sealed class DownloadServerDialogViewModel : NotifyPropertyChanged
    {
        private string serverAddress;

        private DelegateCommand downloadCommand;

        /// <summary>
        /// The command passed in is only stored; whether it can run is decided by the command
        /// itself.
        /// </summary>
        public DownloadServerDialogViewModel(DelegateCommand downloadCommand)
        {
            this.downloadCommand = downloadCommand;
        }

        /// <summary>
        /// Leaves the download command null until the property setter assigns one.
        /// </summary>
        public DownloadServerDialogViewModel()
        {
        }

        /// <summary>
        /// Gets or sets the server address.
        /// </summary>
        /// <value>The server address.</value>
        public string ServerAddress
        {
            get
            {
                return this.serverAddress;
            }

            set
            {
                this.serverAddress = value;
                // The name string must match the property name exactly, or bindings on
                // ServerAddress will not refresh.
                this.FirePropertyChanged("ServerAddress");
            }
        }

        /// <summary>
        /// Gets or sets the download command.
        /// </summary>
        /// <value>The download command.</value>
        public DelegateCommand DownloadCommand
        {
            get
            {
                return this.downloadCommand;
            }

            set
            {
                this.downloadCommand = value;
                // Raised so a view bound to the command picks up a replacement assigned after
                // construction.
                this.FirePropertyChanged("DownloadCommand");
            }
        }
    }
}
