namespace Peldevio.ApplicationFramework.Tools.CrossReference.Shell
{
    using System.Collections;
    using System.Windows.Controls;

    /// <summary>
    /// The cross reference window's content: a header naming the item whose references are shown and
    /// the list of those references (type, target and property).
    /// </summary>
    internal sealed class CrossReferenceVisualizer : UserControl
    {
        private readonly TextBlock header = new TextBlock();
        private readonly ListView list = new ListView();

        public CrossReferenceVisualizer()
        {
            var view = new GridView();
            view.Columns.Add(CreateColumn("Type"));
            view.Columns.Add(CreateColumn("Target"));
            view.Columns.Add(CreateColumn("Property"));
            list.View = view;

            var panel = new DockPanel();
            DockPanel.SetDock(header, Dock.Top);
            panel.Children.Add(header);
            panel.Children.Add(list);
            Content = panel;
        }

        public string Header
        {
            get { return header.Text; }
            set { header.Text = value; }
        }

        public IEnumerable ItemsSource
        {
            get { return list.ItemsSource; }
            set { list.ItemsSource = value; }
        }

        private static GridViewColumn CreateColumn(string propertyName)
        {
            return new GridViewColumn { Header = propertyName, DisplayMemberBinding = new System.Windows.Data.Binding(propertyName) };
        }
    }
}
