using Peldevio.ApplicationFramework.Tools.WindowManager;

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
            ClosingViewModelDialog.Show(windowServiceIde.Value, new VersionInfoBox { DataContext = viewModel }, viewModel, () => viewModel.IsClosed);
        }
    }
}
