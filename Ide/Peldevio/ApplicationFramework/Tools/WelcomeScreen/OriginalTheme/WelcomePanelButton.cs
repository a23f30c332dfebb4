namespace Peldevio.ApplicationFramework.Tools.WelcomeScreen.OriginalTheme
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// A button of the welcome panel that shows a description line and a subtitle under it.
    /// </summary>
    public class WelcomePanelButton : Button
    {
        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(string), typeof(WelcomePanelButton), new PropertyMetadata(null, OnTextChanged));

        public static readonly DependencyProperty SubTitle1Property =
            DependencyProperty.Register("SubTitle1", typeof(string), typeof(WelcomePanelButton), new PropertyMetadata(null, OnTextChanged));

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public string SubTitle1
        {
            get { return (string)GetValue(SubTitle1Property); }
            set { SetValue(SubTitle1Property, value); }
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = (WelcomePanelButton)d;
            var content = new StackPanel();
            content.Children.Add(new TextBlock { Text = button.Description, FontWeight = FontWeights.Bold });
            content.Children.Add(new TextBlock { Text = button.SubTitle1, TextWrapping = TextWrapping.Wrap });
            button.Content = content;
        }
    }
}
