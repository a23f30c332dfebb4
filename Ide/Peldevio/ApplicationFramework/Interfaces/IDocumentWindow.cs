using Peldevio.ApplicationFramework.Interfaces.Events;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Defines a Dockable window, it adds the ability to display left and right panes.
    /// </summary>
    public interface IDocumentWindow : WindowManagement.IWindow
    {
        /// <summary>
        /// Adds a DataItemUsageCounter control to the designer's toolstrip. 
        /// </summary>
        /// <param name="pane">Control to be added to the toolstrip.</param>
        void AddDataItemUsageCounterToPane(FrameworkElement dataItemUsageCounter);

        /// <summary>
        /// Adds a ProjectSizeToolStripLabel control to the designer's toolstrip. 
        /// </summary>
        /// <param name="pane">Control to be added to the toolstrip.</param>
        void AddProjectSizeToolStripLabelToPane(FrameworkElement projectSizeToolStripLabelComponent);

        /// <summary>
        /// Adds a pane to the window with the specified control.
        /// </summary>
        /// <param name="text">The text to appear in the pane's tab.</param>
        /// <param name="image">The image to appear in the pane's tab.</param>
        /// <param name="control">The control to be displayed in the pane.</param>
        /// <returns>The Pane containing the control.</returns>
        IPane AddPane(string text, System.Drawing.Image image, string name, FrameworkElement control);

        /// <summary>
        /// Instead of a finished control, this overload takes a callback that builds the pane's
        /// control. The control then comes from the callback rather than from the caller.
        /// </summary>
        IPane AddPane(string text, System.Drawing.Image image, string name, WindowManagement.CreateControlCallback callback);

        /// <summary>
        /// Displays the content of a specified pane.
        /// </summary>
        /// <param name="pane">The pane to display the next time it's activated.</param>
        bool ShowPane(IPane pane);

        /// <summary>
        /// Displays the first pane whose control has exactly this type.
        /// </summary>
        bool ShowPane(Type paneControlType);

        /// <summary>
        /// Determines if the active pane is the screen designer.
        /// </summary>
        bool IsCurrentPaneScreenDesigner { get; }

        /// <summary>
        /// The pane shown now.
        /// </summary>
        IPane CurrentPane { get; }

        /// <summary>
        /// Determines if the window has overflow navigator panes.
        /// </summary>
        bool ContainsPanes { get; }

        /// <summary>
        /// Occurs when a pane is made visible.
        /// </summary>
        event EventHandler<PaneEventArgs> PaneShown;

        /// <summary>
        /// Gets the collection of <see cref="IPane"/> in the docking window.
        /// </summary>
        IList<IPane> Panes { get; }   

        /// <summary> 
        /// Occurs when the control's visible state changes.
        /// </summary>
        event EventHandler VisibleChanged;

        /// <summary>
        /// Gets a value indicating whether the control is displayed.
        /// </summary>
        bool IsVisible { get; }

        /// <summary>
        /// Gets or sets the name of the window.
        /// </summary>
        /// <value>The name of the window.</value>
        string Name { get; set; }
    }
}
