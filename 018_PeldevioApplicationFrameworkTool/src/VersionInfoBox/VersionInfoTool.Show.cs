using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.VersionInfoBox
{
    public partial class VersionInfoTool
    {
        /// <summary>
        /// Shows the version info box as a dialog owned by the main window, unless the user turned
        /// it off in the options; the box closes when its view model reports IsClosed.
        /// </summary>
        public void ShowVersionInfoOnStartup()
        {
            if (!ideOptionsService.Value.GetOption<MessageInfoOptions>().ShowVersionInfoOnStartup)
                return;

            var viewModel = new VersionInfoViewModel();
            var versionInfoBox = new VersionInfoBox { DataContext = viewModel };
            PropertyChangedEventHandler onClosed = (sender, e) =>
            {
                if (e.PropertyName == nameof(VersionInfoViewModel.IsClosed) && viewModel.IsClosed)
                    versionInfoBox.Close();
            };
            ((INotifyPropertyChanged)viewModel).PropertyChanged += onClosed;
            windowServiceIde.Value.SetOwner(versionInfoBox);
            versionInfoBox.ShowDialog();
            ((INotifyPropertyChanged)viewModel).PropertyChanged -= onClosed;
        }
    }
}
