using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.Data;
using Xunit;

namespace Tests.IdeProjectManager
{
    // A project explorer group keeps its items in natural order of their texts (Screen2 before
    // Screen10) and sorts again when an item is renamed; a removed item no longer moves the group.
    public class ProjectGroupItemTests
    {
        [Fact]
        public void TheGroupKeepsItsItemsInNaturalOrderThroughRenames()
        {
            IProjectGroupItem group = new ProjectGroupItem("Screens");
            var screen10 = new ViewItem("Screen10");
            var screen2 = new ViewItem("Screen2");
            var alarms = new ViewItem("Alarms");
            group.AddItem(screen10);
            group.AddItem(screen2);
            group.AddItem(alarms);

            Assert.Equal(new[] { "Alarms", "Screen2", "Screen10" }, group.Items.Select(item => item.Text));

            alarms.Text = "Screen3";
            Assert.Equal(new[] { "Screen2", "Screen3", "Screen10" }, group.Items.Select(item => item.Text));

            group.RemoveItem(screen2);
            screen2.Text = "Screen99";
            Assert.Equal(new[] { "Screen3", "Screen10" }, group.Items.Select(item => item.Text));
        }

        private sealed class ViewItem : IProjectViewItem
        {
            private string text;

            public ViewItem(string text)
            {
                this.text = text;
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public IProjectTreeItem UnderlyingProjectTreeItem { get; set; }

            public string Text
            {
                get { return text; }
                set
                {
                    text = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Text)));
                }
            }

            public ObservableCollection<IMenuCommand> ContextualCommands { get; set; }

            public ICommand Command => null;
        }
    }
}
