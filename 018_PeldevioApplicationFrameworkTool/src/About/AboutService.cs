using System.ComponentModel;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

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
            var aboutWindow = new AboutWindow { DataContext = viewModel };
            PropertyChangedEventHandler onClosed = (sender, e) =>
            {
                if (e.PropertyName == nameof(AboutViewModel.IsClosed) && viewModel.IsClosed)
                    aboutWindow.Close();
            };
            ((INotifyPropertyChanged)viewModel).PropertyChanged += onClosed;
            windowServiceIde.Value.SetOwner(aboutWindow);
            aboutWindow.ShowDialog();
            ((INotifyPropertyChanged)viewModel).PropertyChanged -= onClosed;
        }
    }
}
