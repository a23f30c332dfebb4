using System;
using System.ComponentModel;
using System.Drawing;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Interfaces
{
    // There are these two interface because the project tree contains other 
    // items that aren't part of the project xml data (eg folders). The tree
    // nodes are also IProjectItems (for certain types of nodes, like drivers)
    public interface IProjectTreeItem : IProjectItem
    {
        /// <summary>
        /// An array of the current child nodes, used to walk the project tree.
        /// </summary>
        IProjectTreeItem[] Children { get; }

        /// <summary>
        /// Settable so a node can be moved under another parent.
        /// </summary>
        IProjectTreeItem Parent { get; set; }

        // The tooltip for treenodes
        string TooltipText { get; }

        // If this item a folder?
        bool IsFolder { get; }



        // Defines if the item can be added multiple times to the project tree or not.
        // Example: AlarmDeviceProjectItem can be added only once.
        bool AllowMultiple { get; }


        // There are four events that are only raised by a project tree item and can
        // not be raised by an IProjectItem:
        event EventHandler ItemChanged;

        /// <summary>
        /// Event triggered before item renaming starts.
        /// Currently used to know if a resource file is being renamed
        /// </summary>
        event EventHandler ItemRenaming;

        /// <summary>
        /// Raised by the user interface, not by the item.
        /// </summary>
        event AddingNewEventHandler ItemCreated;  // This event actually gets raised by the user interface
        /// <summary>
        /// Raised by the base class when the item is removed. ObjectEventArgs carries the removed
        /// object.
        /// </summary>
        event EventHandler<ObjectEventArgs> ItemRemoved;  // This event gets raised by the base class when the item is removed

        bool IsAlwaysHidden { get; set; }

        bool IsVisible();

        void RemoveItem(IProjectItem projectItem);

        event PropertyChangedEventHandler ChildPropertyChanged;

        event EventHandler<ObjectEventArgs> BeforeItemRemoved;

        event EventHandler ItemRenamed;

        string TreePath { get; }
    }
}
