using System.ComponentModel;
using System.Drawing;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Controls.ActionMenu;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    /// <summary>
    /// Adapter class of the ActionMenu.
    /// </summary>
    public class ActionMenuCFAdapter : RescoCFAdapter
    {
        /// <summary>
        /// Gets the action menu object.
        /// </summary>
        /// <value>
        /// The action menu object.
        /// </value>
        public ActionMenuHostCF ActionMenuObject
        {
            get
            {
                return (ActionMenuHostCF)AdaptedObject;
            }
        }

        /// <summary>
        /// Gets or sets the background of a group.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Always )]
        public BrushCF GroupBackground
        {
            get
            {
                return ActionMenuObject.GroupBackground; 
            }
            set
            {
                ActionMenuObject.GroupBackground = value;
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of a group.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Always )]
        public Color GroupForeground
        {
            get
            {
                return ActionMenuObject.GroupForeground; 
            }
            set
            {
                ActionMenuObject.GroupForeground = value;
            }
        }

        /// <summary>
        /// Gets or sets the background of the selected item.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Always )]
        public BrushCF SelectedBackground
        {
            get
            {
                return ActionMenuObject.SelectedBackground; 
            }
            set
            {
                ActionMenuObject.SelectedBackground = value;
            }
        }

        /// <summary>
        /// Gets or sets color of selected item foreground.
        /// </summary>
        /// <value>The color of the foreground.</value>
        [EditorBrowsable( EditorBrowsableState.Always )]
        public Color SelectedForeground
        {
            get
            {
                return ActionMenuObject.SelectedForeground; 
            }
            set
            {
                ActionMenuObject.SelectedForeground = value;
            }
        }

        /// <summary>
        /// Gets or sets the background of the selected group.
        /// </summary>
        /// <value>The background color of the currently selected group</value>
        [EditorBrowsable( EditorBrowsableState.Always )]
        public BrushCF SelectedGroupBackground
        {
            get
            {
                return ActionMenuObject.SelectedGroupBackground; 
            }
            set
            {
                ActionMenuObject.SelectedGroupBackground = value;
            }
        }

        /// <summary>
        /// Gets or sets the color to use for the foreground of the selected group.
        /// </summary>
        /// <value>The color of the group foreground</value>
        [EditorBrowsable( EditorBrowsableState.Always )]
        public Color SelectedGroupForeground
        {
            get
            {
                return ActionMenuObject.SelectedGroupForeground; 
            }
            set
            {
                ActionMenuObject.SelectedGroupForeground = value;
            }
        }

        /// <summary>
        /// Gets or sets the shape of action menu items.
        /// </summary>
        /// <value>The shape.</value>
        [EditorBrowsable( EditorBrowsableState.Always )]
        public ViewType ViewType
        {
            get
            {
                return ActionMenuObject.ViewType; 
            }
            set
            {
                ActionMenuObject.ViewType = value;
            }
        }
        /// <summary>
        /// Gets or sets the height of an item.
        /// </summary>
        /// <value>The height of the item.</value>
        [EditorBrowsable( EditorBrowsableState.Always )]
        public int ItemHeight
        {
            get
            {
                return ActionMenuObject.ItemHeight; 
            }
            set
            {
                ActionMenuObject.ItemHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of an item
        /// </summary>
        /// <value>The width of the item.</value>
        [EditorBrowsable( EditorBrowsableState.Always )]
        public int ItemWidth
        {
            get
            {
                return ActionMenuObject.ItemWidth; 
            }
            set
            {
                ActionMenuObject.ItemWidth = value;
            }
        }
        /// <summary>
        /// Gets or sets the width ot the picture used in action menu items
        /// </summary>
        /// <value>The width of the picture.</value>
        [EditorBrowsable( EditorBrowsableState.Always )]
        public int PictureWidth
        {
            get
            {
                return ActionMenuObject.ImageWidth; 
            }
            set
            {
                ActionMenuObject.ImageWidth = value;
            }
        }
        /// <summary>
        /// Gets or sets the height for the picture used in action menu items
        /// </summary>
        /// <value>The height of the picture.</value>
        [EditorBrowsable( EditorBrowsableState.Always )]
        public int PictureHeight
        {
            get
            {
                return ActionMenuObject.ImageHeight; 
            }
            set
            {
                ActionMenuObject.ImageHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the scroll bar.
        /// </summary>
        /// <value>The width of the scroll bar.</value>
        [EditorBrowsable( EditorBrowsableState.Always )]
        public int ScrollBarWidth
        {
            get
            {
                return ActionMenuObject.ScrollBarWidth; 
            }
            set
            {
                ActionMenuObject.ScrollBarWidth = value;
            }
        }
    }
}
