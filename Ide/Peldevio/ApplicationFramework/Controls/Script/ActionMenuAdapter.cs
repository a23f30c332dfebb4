using System.ComponentModel;
using System.Drawing;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.ActionMenu;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    /// <summary>
    /// Script adapter that turns color properties into brushes and back and passes size and layout
    /// properties straight to the hosted menu.
    /// </summary>
    public class ActionMenuAdapter : RescoAdapter
    {
        /// <summary>
        /// Gets the adapted ActionMenu object.
        /// </summary>
        public ActionMenuHost ActionMenuObject
        {
            get
            {
                // The cast throws when the adapter wraps something other than an ActionMenuHost.
                return (ActionMenuHost)AdaptedObject;
            }
        }

        /// <summary>
        /// Gets or sets the background color of the group item in the ActionMenu.
        /// </summary>
        /// <value>The background color of the group item.</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public BrushCF GroupBackground
        {
            get
            {
                return ActionMenuObject.GroupBackground.ConvertToBrushCF();
            }
            set
            {
                ActionMenuObject.GroupBackground = value.ConvertFromBrushCF();
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of the group element in the ActionMenu.
        /// </summary>
        /// <value>The foreground color of the group.</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public Color GroupForeground
        {
            get
            {
                // Only the start color of the converted brush is returned, so a gradient is read
                // back as a single color.
                return ActionMenuObject.GroupForeground.ConvertToBrushCF().StartColor;
            }
            set
            {
                // The color is cast to a brush before conversion so a plain color and a brush
                // setting share one path.
                ActionMenuObject.GroupForeground = ((BrushCF)value).ConvertFromBrushCF();
            }
        }

        /// <summary>
        /// Gets or sets the background color of the selected element in the ActionMenu.
        /// </summary>
        /// <value>The background color of the selected element.</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public BrushCF SelectedBackground
        {
            get
            {
                return ActionMenuObject.SelectedBackground.ConvertToBrushCF();
            }
            set
            {
                ActionMenuObject.SelectedBackground = value.ConvertFromBrushCF();
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of the selected element in the ActionMenu.
        /// </summary>
        /// <value>The foreground color of the selected element.</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public Color SelectedForeground
        {
            get
            {
                // As with GroupForeground, a gradient foreground reads back as just its start
                // color.
                return ActionMenuObject.SelectedForeground.ConvertToBrushCF().StartColor;
            }
            set
            {
                ActionMenuObject.SelectedForeground = ((BrushCF)value).ConvertFromBrushCF();
            }
        }

        /// <summary>
        /// Gets or sets the background color of the selected group element in the ActionMenu.
        /// </summary>
        /// <value>The background color of the selected group element.</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public BrushCF SelectedGroupBackground
        {
            get
            {
                return ActionMenuObject.SelectedGroupBackground.ConvertToBrushCF();
            }
            set
            {
                ActionMenuObject.SelectedGroupBackground = value.ConvertFromBrushCF();
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of the selected group element in the ActionMenu.
        /// </summary>
        /// <value>The foreground color of the selected group element.</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public Color SelectedGroupForeground
        {
            get
            {
                // Reading back keeps only the start color, so a gradient is lost when the read
                // value is written again.
                return ActionMenuObject.SelectedGroupForeground.ConvertToBrushCF().StartColor;
            }
            set
            {
                ActionMenuObject.SelectedGroupForeground = ((BrushCF)value).ConvertFromBrushCF();
            }
        }

        /// <summary>
        /// Gets or sets the type of to display the images and/or captions.
        /// </summary>
        /// <value>The type of the views.</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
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
        /// Gets or sets the height of the items list box.
        /// </summary>
        /// <value>The height of the items list box.</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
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
        /// Gets or sets the width of the items list box.
        /// </summary>
        /// <value>The width of the items list box.</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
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
        /// Gets or sets the width of the image displayed in the ActionMenu.
        /// </summary>
        /// <value>The width of the image displayed in the ActionMenu.</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public int PictureWidth
        {
            get
            {
                // The script name PictureWidth maps to ImageWidth on the host; the names differ on
                // purpose of the script surface.
                return ActionMenuObject.ImageWidth;
            }
            set
            {
                ActionMenuObject.ImageWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the height of the image displayed in the ActionMenu.
        /// </summary>
        /// <value>The height of the image displayed in the ActionMenu.</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public int PictureHeight
        {
            get
            {
                // PictureHeight maps to ImageHeight on the host.
                return ActionMenuObject.ImageHeight;
            }
            set
            {
                ActionMenuObject.ImageHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the scroll bar displayed in the ActionMenu.
        /// </summary>
        /// <value>The width of the scroll bar.</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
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
