using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages
{
    /// <summary>
    /// Asks to switch structured tags on or off; OK confirms (DialogResult true), Cancel or closing refuses.
    /// </summary>
    public class StructuredTagConfirmationDialog : Window
    {
        public StructuredTagConfirmationDialog(StructuredTagConfirmationDialogViewModel viewModel)
        {
            DataContext = viewModel;
            Title = viewModel.Title;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var panel = new StackPanel { Margin = new Thickness(12), MaxWidth = 420 };
            panel.Children.Add(new TextBlock { Text = viewModel.ConfirmationText, TextWrapping = TextWrapping.Wrap });
            if (viewModel.ShowStructuredTagLimitationsLink)
            {
                var link = new Hyperlink(new System.Windows.Documents.Run(TextsIde.ReadMore));
                link.Click += (sender, e) => Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ApplicationConstantsCF.StructuredTagLimitationsFileName));
                panel.Children.Add(new TextBlock(link) { Margin = new Thickness(0, 6, 0, 0) });
            }
            if (viewModel.ShowProjectSaveMessage)
            {
                panel.Children.Add(new TextBlock { Text = TextsIde.ToCompleteThisActionProjectNeedsToBeSavedDoYouWishToProceed, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 6, 0, 0) });
            }

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 12, 0, 0) };
            var ok = new Button { Content = TextsIde.OK, IsDefault = true, MinWidth = 75, Margin = new Thickness(0, 0, 6, 0) };
            ok.Click += (sender, e) => DialogResult = true;
            buttons.Children.Add(ok);
            buttons.Children.Add(new Button { Content = TextsIde.Cancel, IsCancel = true, MinWidth = 75 });
            panel.Children.Add(buttons);
            Content = panel;
        }
    }
}
