/*
 * Converts "GrDigText" elements into a label whose text switches between two strings for the
 * values 0 and 1, building on the static-text conversion. SetAdditionalProperties runs the base
 * setup, then the data-item binding and toggle action, and disables the control when operator
 * input is off. SetText fills the label's interval mapper and registers localization for the text
 * and both state labels.
 */
using System.Windows;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters;

[ElementConverter("GrDigText")]
public class DigitalTextConverter : StaticTextConverter
{
    protected override void SetAdditionalProperties(UIElement control)
    {
        base.SetAdditionalProperties(control);

        SetDataItemBindingAndToggleAction();

        if (DisabledForOperatorInput == true)
        {
            ControlHelper.DisableControl(control);
        }
    }

    /// <summary>
    /// Sets the intervals of a UIElement's text to mock InformationDesigner's outputs 0 (off) or 1 (on)
    /// </summary>
    protected override void SetText(UIElement control, string identifier)
    {
        SetTextAlignment(control);

        var ixLabel = (Label)control;
        var intervals = new StringIntervalList();

        // The value 0 is added first, then 1, so intervals[0] holds the off text and intervals[1]
        // the on text; the indexing below relies on this order.
        AddStringIntervall(identifier, 0, intervals);
        AddStringIntervall(identifier, 1, intervals);

        ixLabel.TextIntervalMapper = new StringIntervalMapper();
        ixLabel.TextIntervalMapper.Intervals = intervals;

        ixLabel.Text = intervals[0].Value;

        // When the off text is empty, the on text is used instead so the label is not left blank.
        if (ixLabel.Text.Equals(string.Empty))
        {
            ixLabel.Text = intervals[1].Value;
        }

        SetupMultiLanguageResources(identifier, XmlLocalizationHelper.TextLocalizationName, ConvertedControl);
        SetupMultiLanguageResources(identifier, XmlLocalizationHelper.TextLabel0LocalizationName, ConvertedControl);
        SetupMultiLanguageResources(identifier, XmlLocalizationHelper.TextLabel1LocalizationName, ConvertedControl);
    }

    protected override void SetClickThroughProperties(UIElement control)
    {
        // empty on purpose
    }

    protected override bool ShouldSkipBackgroundFill() => true;
}
