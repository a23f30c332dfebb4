/*
 * Holds the snap configuration: the grid spacing, the snap behaviour (SnapStyle) and the grid
 * drawing style (GridStyle). A new instance starts with snap style Grid and the shared default
 * spacing, while GridStyle keeps its enum default. Setters store values as given, with no
 * validation or change notification.
 */
using System.Windows;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap
{
    public class SnapGridSettings
    {
        public SnapGridSettings()
        {
            SnapStyle = SnapStyle.Grid;
            GridSize = DefaulteGridSize;
        }

        public Point GridSize
        {
            get
            {
                return this.gridsize;
            }
            set
            {
                this.gridsize = value;
            }
        }

        public SnapStyle SnapStyle
        {
            get
            {
                return this.snapStyle;
            }
            set
            {
                this.snapStyle = value;
            }
        }

        public GridStyle GridStyle
        {
            get
            {
                return this.gridStyle;
            }
            set
            {
                this.gridStyle = value;
            }
        }

        /// <summary>
        /// The default spacing of 20 by 20 is also read by the ScreenGrid constructor.
        /// </summary>
        public static readonly Point DefaulteGridSize = new Point(20, 20);

        private Point gridsize;
        private SnapStyle snapStyle;
        private GridStyle gridStyle;
    }
}
