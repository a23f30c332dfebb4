namespace Peldevio.ApplicationFramework.Controls.Script
{
    #region Using Directives

    using System.Windows.Media;

    using Peldevio.ApplicationFramework.Common.Converters;
    using Peldevio.ApplicationFramework.Common.Graphics.Logic;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Controls.TouchComboBox;

    #endregion

    /// <summary>
    /// Control adapter for the <see cref="Peldevio.ApplicationFramework.Controls.TouchComboBox" />.
    /// </summary>
    public class TouchComboBoxAdapter : RescoAdapter
    {
        #region Properties

        /// <summary>
        /// Gets the underlying <see cref="TouchComboBox"/> control object
        /// </summary>
        /// <remarks>The object returned from this property is excluded from the project's
        /// lifetime; i.e. its lifetime is NOT managed by the project (not disposed when the
        /// project is closed.)</remarks>
        private TouchComboBoxHost TouchComboBox
        {
            get
            {
                // Direct cast, so every member below throws if the adapted object is not a
                // TouchComboBoxHost.
                return (TouchComboBoxHost)this.AdaptedObject;
            }
        }
        #endregion

        #region Index

        /// <summary>
        /// Gets the item height in pixels
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public int ItemHeight
        {
            get
            {
                return this.TouchComboBox.ItemHeight;
            }

            set
            {
                this.TouchComboBox.ItemHeight = value;
            }
        }

        /// <summary>
        /// Gets the acrow box width in pixels
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public int ArrowBoxWidth
        {
            get
            {
                return this.TouchComboBox.ArrowBoxWidth;
            }

            set
            {
                this.TouchComboBox.ArrowBoxWidth = value;
            }
        }

        /// <summary>
        /// Gets the the brush of the alternate background of the combobox.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public BrushCF AlternateBackground
        {
            get
            {
                return BrushConverterHelper.ConvertToBrushCF(this.TouchComboBox.AlternateBackground);
            }

            set
            {
                this.TouchComboBox.AlternateBackground = BrushConverterHelper.ConvertFromBrushCF(value);
            }
        }

        /// <summary>
        /// Gets the colour of the alternate foreground.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public System.Drawing.Color AlternateForeground
        {
            get
            {
                // Only the start colour of the converted brush is returned, so a gradient brush
                // loses its other stops.
                return BrushConverterHelper.ConvertToBrushCF(this.TouchComboBox.AlternateForeground).StartColor;
            }

            set
            {
                // A colour set from script always becomes a new solid brush.
                this.TouchComboBox.AlternateForeground = new SolidColorBrush(ColorConverterFX.ConvertToFXColor(value));
            }
        }

        /// <summary>
        /// Gets the background colour of the selected items in the combobox.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public BrushCF SelectedBackground
        {
            get
            {
                return BrushConverterHelper.ConvertToBrushCF(this.TouchComboBox.SelectedBackground);
            }

            set
            {
                this.TouchComboBox.SelectedBackground = BrushConverterHelper.ConvertFromBrushCF(value);
            }
        }

        /// <summary>
        /// Gets the foreground colour of the selected items in the combobox.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public System.Drawing.Color SelectedForeground
        {
            get
            {
                // Only the start colour of the converted brush is returned, so a gradient brush
                // loses its other stops.
                return BrushConverterHelper.ConvertToBrushCF(this.TouchComboBox.SelectedForeground).StartColor;
            }

            set
            {
                // A colour set from script always becomes a new solid brush.
                this.TouchComboBox.SelectedForeground = new SolidColorBrush(ColorConverterFX.ConvertToFXColor(value));
            }
        }
        #endregion
    }
}
