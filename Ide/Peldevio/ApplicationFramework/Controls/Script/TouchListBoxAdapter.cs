namespace Peldevio.ApplicationFramework.Controls.Script
{
    #region Using Directives

    using System.Windows.Media;

    using Peldevio.ApplicationFramework.Common.Converters;
    using Peldevio.ApplicationFramework.Common.Graphics.Logic;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Controls.TouchListBox;

    #endregion

    /// <summary>
    /// Control adapter for the <see cref="Peldevio.ApplicationFramework.Controls.TouchListBox" />.
    /// </summary>
    public class TouchListBoxAdapter : RescoAdapter
    {
        #region Properties

        /// <summary>
        /// Gets the underlying <see cref="TouchListBox"/> control object
        /// </summary>
        /// <remarks>The object returned from this property is excluded from the project's
        /// lifetime; i.e. its lifetime is NOT managed by the project (not disposed when the
        /// project is closed.)</remarks>
        private TouchListBoxHost TouchListBox
        {
            get
            {
                // Direct cast, so every member below throws if the adapted object is not a
                // TouchListBoxHost.
                return (TouchListBoxHost)this.AdaptedObject;
            }
        }
        #endregion

        #region Index

        /// <summary>
        /// Gets or sets the item height in pixels.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public int ItemHeight
        {
            get
            {
                return this.TouchListBox.ItemHeight;
            }

            set
            {
                this.TouchListBox.ItemHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the separator between items is visible.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public bool IsSeparatorVisible
        {
            get
            {
                return this.TouchListBox.IsSeparatorVisible;
            }

            set
            {
                this.TouchListBox.IsSeparatorVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets the scrollbar width in pixels
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public int ScrollBarWidth
        {
            get
            {
                return this.TouchListBox.ScrollBarWidth;
            }

            set
            {
                this.TouchListBox.ScrollBarWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the alternate background.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public BrushCF AlternateBackground
        {
            get
            {
                return BrushConverterHelper.ConvertToBrushCF(this.TouchListBox.AlternateBackground);
            }

            set
            {
                this.TouchListBox.AlternateBackground = BrushConverterHelper.ConvertFromBrushCF(value);
            }
        }

        /// <summary>
        /// Gets or sets the colour of the alternate foreground.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public System.Drawing.Color AlternateForeground
        {
            get
            {
                // Only the start colour of the converted brush is returned, so a gradient brush
                // loses its other stops.
                return BrushConverterHelper.ConvertToBrushCF(this.TouchListBox.AlternateForeground).StartColor;
            }

            set
            {
                // A colour set from script always becomes a new solid brush.
                this.TouchListBox.AlternateForeground = new SolidColorBrush(ColorConverterFX.ConvertToFXColor(value));
            }
        }

        /// <summary>
        /// Gets or sets the colour of the selected background.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public BrushCF SelectedBackground
        {
            get
            {
                return BrushConverterHelper.ConvertToBrushCF(this.TouchListBox.SelectedBackground);
            }

            set
            {
                this.TouchListBox.SelectedBackground = BrushConverterHelper.ConvertFromBrushCF(value);
            }
        }

        /// <summary>
        /// Gets or sets the colour of the selected foreground.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public System.Drawing.Color SelectedForeground
        {
            get
            {
                // Only the start colour of the converted brush is returned, so a gradient brush
                // loses its other stops.
                return BrushConverterHelper.ConvertToBrushCF(this.TouchListBox.SelectedForeground).StartColor;
            }

            set
            {
                // A colour set from script always becomes a new solid brush.
                this.TouchListBox.SelectedForeground = new SolidColorBrush(ColorConverterFX.ConvertToFXColor(value));
            }
        }
        #endregion
    }
}
