/*
 * Configures an imported analog numeric control from the source element's values. After the ASCII
 * base setup it turns on input validation and copies zero fill, the min and max range and the
 * decimal count onto the control. For one designer template it also widens the border. When the
 * element has a data connection, it applies the ASCII offset, gain and extended-control settings
 * to the tag. It then derives the display format from the connection, the decimal count and
 * whether the tag has settings the format cannot express directly.
 */
namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Peldevio.ApplicationFramework.InformationDesignerImport.API;
    using Common.Extensions.System;
    using Controls;
    using Peldevio.ApplicationFramework.Controls;
    using Helpers;
    using System.Windows;

    [ElementConverter("GrAnaNumeric")]
    public class AnalogNumericConverter : AsciiConverter
    {
        #region Overrides of ConverterBase

        protected override void SetAdditionalProperties(UIElement control)
        {
            // The base runs first, so the assignments below come after, and replace, any the ASCII
            // setup made to the same properties.
            base.SetAdditionalProperties(control);

            var analogNumericFx = control as AnalogNumericFX;
            var numberOfDecimals = GetValueAsInt("NoOfDecimals");

            analogNumericFx.ValidateValueOnInput = true;
            analogNumericFx.ZeroFill = GetValueAsBool("ZeroFill");
            analogNumericFx.MinValue = GetValueAsDouble("MinRange");
            analogNumericFx.MaxValue = GetValueAsDouble("MaxRange");

            SetValueByDependencyProperty(
                analogNumericFx,
                AnalogNumericFX.NumberOfDecimalsProperty,
                numberOfDecimals);

            // Only the designer template gets the 2-unit border; other templates keep the border
            // they already have.
            if (GetValue("TemplateName") == AnalogNumericFX.VIEW_DESIGNER_TEMPLATE_TAG)
            {
                analogNumericFx.BorderThickness = new Thickness(2);
            }

            var dataConnection = GetDataConnectionString("DataConnection");

            // Without a data connection, the tag scaling and display format steps are skipped and
            // the control keeps only the settings above.
            if (dataConnection.IsNullOrEmpty())
            {
                return;
            }

            var tag = SetOffsetAndGainOnTag(dataConnection, "ASCII_Offset", "ASCII_Gain", "ASCII_ExtendedControl", "ASCII_PostionAtEntry");
            // False when no tag comes back; otherwise true if IsFraction holds for the gain or the
            // offset, or the tag has a non-empty read expression, for example a read expression
            // set with integer gain and offset.
            var hasUnknownExtendedControlSettings = tag != null &&
                                                    (tag.Gain.IsFraction() ||
                                                     tag.Offset.IsFraction() ||
                                                     !string.IsNullOrEmpty(tag.ReadExpression));

            var unknownExtendedControlSettings = hasUnknownExtendedControlSettings;
            // The raw DataConnection value is passed here, not the string returned by
            // GetDataConnectionString.
            var displayFormat = IoAddressParser.GetDisplayFormat(GetValue("DataConnection"), numberOfDecimals, unknownExtendedControlSettings);
            SetValueByDependencyProperty(analogNumericFx, AnalogNumericFX.DisplayFormatProperty, displayFormat);
        }

        #endregion
    }
}
