// Stand-in for ActiproSoftware.Windows.Controls.Docking.DockingWindow/ToolWindow/DocumentWindow (Actipro Docking, not served): a titled window a DockSite opens as a tab, in its tool-window strip, in the document tabs or floating.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ActiproSoftware.Windows.Controls.Docking.Primitives;

namespace ActiproSoftware.Windows.Controls.Docking
{
    public abstract class DockingWindow : TabItem
    {
        private string name;

        protected DockingWindow(DockSite dockSite, string name, string title, ImageSource imageSource, object content)
        {
            DockSite = dockSite;
            this.name = name;
            Title = title;
            ImageSource = imageSource;
            Content = content;
            ContextMenu = new ContextMenu();
            ContextMenuOpening += (s, e) => DockSite?.OnTabMenuOpening(this);
            dockSite?.Register(this);
        }

        public DockSite DockSite { get; }

        /// <summary>The window's id (any text; the dock site's layout is saved under it).</summary>
        public new string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Title
        {
            get { return Header as string; }
            set { Header = value; }
        }

        public ImageSource ImageSource { get; set; }

        public bool IsOpen { get; internal set; }

        public DockingWindowState State { get; internal set; }

        public bool CanAutoHide { get; set; } = true;

        public bool CanBecomeDocument { get; set; } = true;

        public DockingWindowContainerBase ParentContainer
        {
            get { return ItemsControl.ItemsControlFromItemContainer(this) as DockingWindowContainerBase; }
        }

        internal abstract DockingWindowState OpenState { get; }

        public void Open()
        {
            DockSite.Open(this);
        }

        public void Activate()
        {
            DockSite.Activate(this);
        }

        public void Close()
        {
            DockSite.Close(this);
        }
    }

    public class ToolWindow : DockingWindow
    {
        public ToolWindow(DockSite dockSite, string name, string title, ImageSource imageSource, object content)
            : base(dockSite, name, title, imageSource, content)
        {
            State = DockingWindowState.Docked;
        }

        internal override DockingWindowState OpenState
        {
            get { return State == DockingWindowState.Document && !CanBecomeDocument ? DockingWindowState.Docked : State; }
        }
    }

    public class DocumentWindow : DockingWindow
    {
        public DocumentWindow(DockSite dockSite, string name, string title, ImageSource imageSource, object content)
            : base(dockSite, name, title, imageSource, content)
        {
            State = DockingWindowState.Document;
        }

        internal override DockingWindowState OpenState
        {
            get { return State == DockingWindowState.Float ? DockingWindowState.Float : DockingWindowState.Document; }
        }
    }
}
