/*
 * Builds and shows a message with a download hyperlink. The view model assembles the text once
 * from localized resources, filling in the control name and the current process architecture. A
 * hyperlink click reaches the control's handler, which forwards it to the view model, and the view
 * model opens the link's URI through the shell.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Peldevio.ApplicationFramework.Controls.WebBrowser
{
    public partial class WebView2MissingControl : UserControl
    {
        public WebView2MissingControl(WebView2MissingControlViewModel model)
        {
            // NavigateToDownload casts DataContext back to this view model type, so replacing
            // DataContext with another type makes that cast throw.
            DataContext = model;
            InitializeComponent();
        }

        private void NavigateToDownload(object sender, RequestNavigateEventArgs e)
        {
            ((WebView2MissingControlViewModel)DataContext).NavigateToDownload(sender, e);
        }
    }

    public class WebView2MissingControlViewModel
    {
        private string _runtimeInstallDescription;

        public WebView2MissingControlViewModel(string controlName)
        {
            // Layout: use text, blank line, suggestion followed directly by the architecture text
            // with no separator, blank line, restart text; architecture formats as its enum name,
            // e.g. "X64".
            _runtimeInstallDescription =
                $"{string.Format(ApplicationFramework.Resources.Texts.TextsCF.WebView2RuntimeUse, controlName)}" +
                $"{Environment.NewLine}{Environment.NewLine}" +
                $"{ApplicationFramework.Resources.Texts.TextsCF.WebView2RuntimeSuggestion}" +
                $"{string.Format(ApplicationFramework.Resources.Texts.TextsCF.WebView2RuntimeSelectArchitecture, RuntimeInformation.ProcessArchitecture)}" +
                $"{Environment.NewLine}{Environment.NewLine}" +
                $"{ApplicationFramework.Resources.Texts.TextsCF.WebView2RuntimeRestart}";
        }

        public string RuntimeCouldNotBeFound => ApplicationFramework.Resources.Texts.TextsCF.WebView2RuntimeCouldNotBeFound;

        public string RuntimeInstallDescription
        {
            get => _runtimeInstallDescription;
            private set => _runtimeInstallDescription = value;
        }

        public string DownloadWebViewUri => WebView2MissingControlCF.DownloadWebView2Uri;

        public void NavigateToDownload(object sender, RequestNavigateEventArgs e)
        {
            // UseShellExecute = true lets the OS open the URI with its default handler; without
            // it, .NET Core treats the URI as an executable path and fails.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
        }
    }
}
