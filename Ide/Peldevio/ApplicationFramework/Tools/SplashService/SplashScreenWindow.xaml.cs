/*
 * Builds the splash window and assigns it a new view model as DataContext. The view model gets the
 * brand name and version from the brand service when one is registered, and always starts with a
 * fixed loading message.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Tools.SplashService;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.SplashService
{
    /// <summary>
    /// Interaktionslogik für SplashScreenWindow.xaml
    /// </summary>
    public partial class SplashScreenWindow : Window
    {
        public SplashScreenWindow()
        {
            InitializeComponent();
            {
                SplashScreenViewModel _splashScreenViewModel = new SplashScreenViewModel();

                IBrandService _brandService = ServiceContainerCF.GetServiceSafe<IBrandService>();

                // When no brand service is registered, the brand and version texts stay null.
                if (_brandService != null)
                {
                    _splashScreenViewModel.BrandText = _brandService.BrandName;
                    _splashScreenViewModel.VersionText = _brandService.Version;
                }

                _splashScreenViewModel.MessageText = "Loading...";

                this.DataContext = _splashScreenViewModel;
            }
        }
    }
}
