using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.WindowManager;

namespace Peldevio.ApplicationFramework.Tools.About
{
    /// <summary>
    /// Shows the About box (the About command asks for it): a dialog owned by the main window with a
    /// new AboutViewModel, closed when the view model reports IsClosed.
    /// </summary>
    internal sealed class AboutService : IAboutService
    {
        private readonly ILazy<IWindowServiceIde> windowServiceIde = ServiceContainerCF.GetServiceLazy<IWindowServiceIde>();

        public void ShowAboutBox()
        {
            var viewModel = new AboutViewModel();
            ClosingViewModelDialog.Show(windowServiceIde.Value, new AboutWindow { DataContext = viewModel }, viewModel, () => viewModel.IsClosed);
        }
    }
}
