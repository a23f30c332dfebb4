// Stand-in for the event arguments of ActiproSoftware.Windows.Controls.Docking.DockSite (Actipro Docking, not served): the window(s) an event is about, and the menu being opened.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Docking
{
    public enum DockingMenuKind
    {
        TabContextMenu,
        OptionsMenu
    }

    public class DockingWindowEventArgs : EventArgs
    {
        public DockingWindowEventArgs(DockingWindow window)
        {
            Window = window;
        }

        public DockingWindow Window { get; }
    }

    public class DockingWindowsEventArgs : EventArgs
    {
        public DockingWindowsEventArgs(IList<DockingWindow> windows)
        {
            Windows = new ReadOnlyCollection<DockingWindow>(windows);
        }

        public ReadOnlyCollection<DockingWindow> Windows { get; }
    }

    public class DockingMenuEventArgs : EventArgs
    {
        public DockingMenuEventArgs(DockingWindow window, ContextMenu menu, DockingMenuKind kind)
        {
            Window = window;
            Menu = menu;
            Kind = kind;
        }

        public DockingWindow Window { get; }

        public ContextMenu Menu { get; }

        public DockingMenuKind Kind { get; }
    }

    public class ToolWindowCollection : Collection<ToolWindow>
    {
    }

    public class DocumentWindowCollection : Collection<DocumentWindow>
    {
    }
}
