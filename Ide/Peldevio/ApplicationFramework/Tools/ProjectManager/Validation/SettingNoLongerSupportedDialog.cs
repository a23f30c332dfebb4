using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Validation
{
    /// <summary>
    /// Tells that a setting is no longer supported: its message, the more-information text with
    /// its help link, whether the build keeps reporting it, and a confirm button. It shows a
    /// <see cref="SettingNoLongerSupportedDialogViewModel"/> set as its DataContext; the caller
    /// closes it when the view model's result is set.
    /// </summary>
    internal class SettingNoLongerSupportedDialog : Window
    {
        public SettingNoLongerSupportedDialog()
        {
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.ResizeMode = ResizeMode.NoResize;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.SetBinding(TitleProperty, new Binding(nameof(SettingNoLongerSupportedDialogViewModel.Title)));

            var panel = new StackPanel { Margin = new Thickness(10), MaxWidth = 500 };

            var message = new TextBlock { TextWrapping = TextWrapping.Wrap };
            message.SetBinding(TextBlock.TextProperty, new Binding(nameof(SettingNoLongerSupportedDialogViewModel.Message)));
            panel.Children.Add(message);

            var moreInformation = new StackPanel { Margin = new Thickness(0, 8, 0, 0) };
            moreInformation.SetBinding(VisibilityProperty, new Binding(nameof(SettingNoLongerSupportedDialogViewModel.MoreInformationVisibility)));
            var moreInformationText = new TextBlock { TextWrapping = TextWrapping.Wrap };
            moreInformationText.SetBinding(TextBlock.TextProperty, new Binding(nameof(SettingNoLongerSupportedDialogViewModel.MoreInformation)));
            moreInformation.Children.Add(moreInformationText);
            var linkText = new System.Windows.Documents.Run();
            linkText.SetBinding(System.Windows.Documents.Run.TextProperty, new Binding(nameof(SettingNoLongerSupportedDialogViewModel.HelpLinkName)) { Mode = BindingMode.OneWay });
            var link = new Hyperlink(linkText);
            link.SetBinding(Hyperlink.CommandProperty, new Binding(nameof(SettingNoLongerSupportedDialogViewModel.HelpNavigateCommand)));
            moreInformation.Children.Add(new TextBlock(link));
            panel.Children.Add(moreInformation);

            // Checked keeps the build error; the view model records whether it is suppressed.
            var showBuildError = new CheckBox { Margin = new Thickness(0, 8, 0, 0), IsChecked = true };
            showBuildError.SetBinding(ContentProperty, new Binding(nameof(SettingNoLongerSupportedDialogViewModel.ShowBuildErrorMessage)));
            showBuildError.SetBinding(VisibilityProperty, new Binding(nameof(SettingNoLongerSupportedDialogViewModel.ShowBuildErrorMessageVisibility)));
            showBuildError.Checked += (sender, e) => this.SetBuildErrorSuppressed(false);
            showBuildError.Unchecked += (sender, e) => this.SetBuildErrorSuppressed(true);
            panel.Children.Add(showBuildError);

            var confirmButton = new Button { Content = TextsIde.OK, IsDefault = true, MinWidth = 75, Margin = new Thickness(0, 8, 0, 0), HorizontalAlignment = HorizontalAlignment.Right };
            confirmButton.SetBinding(Button.CommandProperty, new Binding(nameof(SettingNoLongerSupportedDialogViewModel.ConfirmCommand)));
            panel.Children.Add(confirmButton);

            this.Content = panel;
        }

        private void SetBuildErrorSuppressed(bool suppressed)
        {
            if (this.DataContext is SettingNoLongerSupportedDialogViewModel viewModel)
            {
                viewModel.IsBuildErrorSuppressed = suppressed;
            }
        }
    }
}
