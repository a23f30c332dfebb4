namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    using System.Windows;

    using Peldevio.ApplicationFramework.Controls;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers;

    /// <summary>
    /// Converts the GrStaticText control to a CFC LabelControl.
    /// </summary>
    [ElementConverter("GrStaticText")]
    public class StaticTextConverter : BorderStyleConverter
    {
        /// <summary>
        /// Creates the control to convert to.
        /// </summary>
        /// <returns>
        /// Returns a new control of the desired type.
        /// </returns>
        protected override UIElement CreateControl()
        {
            // AutoSize is off because GetSize computes the label size from the font, with a fixed
            // padding of 1 on every side.
            return new Label() { AutoSize = false, Padding = new Thickness(1) };
        }

        /// <summary>
        /// Additional properties which are not part of the property mapping,
        /// or can not be readed from the <see cref="IPropertyMapper"/> have to set in this method.
        /// </summary>
        /// <param name="control">
        /// The CFC control to set the properties at.
        /// </param>
        protected override void SetAdditionalProperties(UIElement control)
        {
            base.SetAdditionalProperties(control);

            // Click-through and multi-line are applied after the base call has set up the text.
            this.SetClickThroughProperties(control);

            SetMultiLine(control);
        }

        /// <summary>
        /// Enables multi line mode if the text contains line breaks.
        /// </summary>
        /// <param name="control">
        /// The CFC control to set the property at.
        /// </param>
        private static void SetMultiLine(UIElement control)
        {
            // The control is assumed to implement ITextItem; a control that does not throws an
            // invalid cast exception.
            var labelControl = (ITextItem)control;
            // Only a CRLF pair turns on multi-line; a lone LF or an empty or null text leaves the
            // label single-line.
            if (!string.IsNullOrEmpty(labelControl.Text) && labelControl.Text.Contains("\r\n"))
            {
                labelControl.MultiLine = true;
            }
        }

        /// <summary>
        /// Sets the filling color.
        /// </summary>
        protected override void SetFillColor()
        {
            var labelControl = this.ConvertedControl as Label;

            // A label cannot change its fill style, so in this case the background is cleared
            // instead of filled.
            if (this.ShouldSkipBackgroundFill())
            {
                // If background is transparent simply set the background of the label to null.
                // It is not possible to change the fillstyle of a label. If it is transparent, the colors will be exchanged.
                labelControl.Background = null;
            }
            else
            {
                base.SetFillColor();
            }
        }

        /// <summary>
        /// Determines whether background fill should be skipped.
        /// </summary>
        /// <returns><c>true</c> if background fill should be skipped; otherwise, <c>false</c>.</returns>
        protected virtual bool ShouldSkipBackgroundFill()
        {
            // Returns true when the fill style value is exactly "Filled"; the comparison is
            // case-sensitive.
            return this.GetValue("FillStyle", false) == "Filled";
        }

        /// <summary>
        /// Gets the size of the control.
        /// </summary>
        /// <param name="control">
        /// Control to convert.
        /// </param>
        /// <returns>
        /// Size of the control in a Point.
        /// </returns>
        protected override Point GetSize(UIElement control)
        {
            // SetFont applies the font to the control and returns the preferred size that the
            // corrections below change.
            var preferredSize = this.SetFont(control);

            if (this.GetValue("VertFont/FVAlignment", false) == "Top")
            {
                // slight change to compensate different behavior
                preferredSize.Width = preferredSize.Width + (preferredSize.Width <= 5 ? 2 : 1);
                // Top-aligned text gets 2 extra pixels of width when the width is 5 or less, else
                // 1, and always 2 extra pixels of height. A width of 4 becomes 6, a width of 40
                // becomes 41.
                preferredSize.Height += 2;
            }
            else
            {
                // Add correction space to texts with arabic + langugage (else the first character could be cut off at english texts)
                preferredSize.Width += FontHelper.ControlWidthCorrectionDependentOnScale(this.InformationDesignerImportService.ScaleFactorY);
            }

            // Width and height are returned together in a Point.
            return new Point(preferredSize.Width, preferredSize.Height);
        }
    }
}
