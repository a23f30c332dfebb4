/*
 * Converts a "GrAscii" element into an AnalogNumericFX control. CreateControl builds the control
 * with automatic font stretching off. SetAdditionalProperties sets a decimal format, a character
 * limit read from the element and the read-only state, then calls SetDataConnectionsFromXmlNode to
 * bind the control to a renamed or copied string tag. GetSize works out the size from the font and
 * also sets the control's padding along the way. SetAdditionalProperties casts the control, so it
 * expects the kind that CreateControl returns.
 */
using System.Windows;
using System.Xml;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    using Controls = Peldevio.ApplicationFramework.Controls;

    [ElementConverter("GrAscii")]
    public class AsciiConverter : BorderStyleConverter
    {
        protected override UIElement CreateControl()
        {
            var asciiControl = new Controls.AnalogNumericFX();
            asciiControl.AutoStretchFont = false;

            return asciiControl;
        }

        /// <summary>
        /// A thin wrapper over DependencyObject.SetValue, used below for properties that are set
        /// through their dependency property fields.
        /// </summary>
        protected void SetValueByDependencyProperty(UIElement control, DependencyProperty dp, object value)
        {
            control.SetValue(dp, value);
        }
        
        protected override void SetAdditionalProperties(UIElement control)
        {
            Controls.AnalogNumericFX asciiControl = control as Controls.AnalogNumericFX;
#region Element properties processing

            // The character limit read here is later cast to short when the tag is renamed or
            // copied.
            SetValueByDependencyProperty(asciiControl, Controls.AnalogNumericFX.MaxNumberOfCharactersProperty, GetValueAsInt("IDStrings.104497"));
            SetValueByDependencyProperty(asciiControl, Controls.AnalogNumericFX.DisplayFormatProperty, Interfaces.AnalogNumericDisplayFormat.Decimal);
            SetValueByDependencyProperty(asciiControl, Controls.AnalogNumericFX.LimitNumberOfCharactersProperty, true);

            var signal = GetValue("IDStrings.12373", true);

            if (signal.ToLower() == "IDStrings.12001")
                asciiControl.BorderBrush = null;

            // The control is read-only whenever this boolean value is false.
            asciiControl.IsReadOnly = GetValueAsBool("IDStrings.12581") == false;
            var xmlNode = XmlNode;
            // Data connections are made only for a node with this name. Any other node gets no
            // binding from this converter.
            if (xmlNode.Name == "IDStrings.10305")
                SetDataConnectionsFromXmlNode(asciiControl);
            #endregion
            base.SetAdditionalProperties(control);
        }

        /// <summary>
        /// Sets Analog Numeric DataItem connection.
        /// </summary>
        /// <param name="control">the control to set.</param>
        private void SetDataConnectionsFromXmlNode(Controls.AnalogNumericFX control)
        {
            var existingDataItemsCount = this.ConverterManager.ControllerConverterManager.DataItems.Count;

            string connectionNode = GetDataConnectionString("IDStrings.10695");

            // Skips the first ten characters of the connection string; a missing string or one
            // shorter than ten leaves the control without a connection.
            if (connectionNode == null || connectionNode.Length < 10)
                return;
            // For example, a 14-character string gives its last four characters as the id, and a
            // string of exactly ten characters gives an empty id.
            var dataItemId = connectionNode.Substring(10);

            var createNewDataItem = true;
            string newDataItem;

#region Rename or create new datatagItem

            // True only when the controller's data item count has grown since the start of this
            // method. It is passed on as the create flag.
            createNewDataItem = this.ConverterManager.ControllerConverterManager.DataItems.Count > existingDataItemsCount; 
            newDataItem = ConversionHelper.RenameOrCreateCopyOfStringTag(dataItemId, (short)control.MaxNumberOfCharacters, createNewDataItem);
 #endregion

#region Connect new datatagItem

            // An empty or null result leaves the control without a binding. The tag was renamed or
            // copied above, so the binding makes no further copy.
            if (!string.IsNullOrEmpty(newDataItem))
            {
                ConversionHelper.SetDataItemBinding(newDataItem, this.ConvertedObject, false);
            }

#endregion

        }

        /// <summary>
        /// Returns size of converted object.
        /// </summary>
        /// <param name="control">The converted Peldevio control.</param>
        /// <returns>Point with size in pixels.</returns>
        protected override Point GetSize(UIElement control)
        {            
            // Unless the value below equals the given string, 1.5 is added to each dimension of
            // the font-based size. For example, 40 by 12 becomes 41.5 by 13.5.
            Size size = SetFont(control);
            if (GetValue("IDStrings.12509", true) != "IDStrings.12531")
            {
                size.Width += 1.5;
                size.Height += 1.5;
            }

            Controls.AnalogNumericFX analogControl = control as Controls.AnalogNumericFX;

            if (analogControl != null)
            {
                // Padding is set here as a side effect: 4.5 on the left and 0.5 on the right and
                // bottom. The top is 0.5, or 4.5 when the vertical scale is above 0.8 and the font
                // size is at most 4. A control of another type gets no padding but still gets a
                // size.
                var topPadding = 0.5;
                if ((this.InformationDesignerImportService.ScaleFactorY > 0.8) && (this.FontHolder != null) && (this.FontHolder.FontSize <= 4))
                {
                    topPadding = 4.5;
                }
                var leftPadding = 4.5;

                analogControl.Padding = new Thickness(leftPadding, topPadding, 0.5, 0.5);
            }

            return new Point(size.Width, size.Height); 
        }
    }
}
