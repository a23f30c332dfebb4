/*
 * Converts a "GrClockDigital" element into a DigitalClock that always shows seconds. Whether it
 * shows the day of the week, and whether it uses a date, time or combined format, comes from the
 * element's flags. After the base properties are applied, it adds an action to the control and
 * disables it when operator input is disabled. Its size comes only from the font.
 */
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers;
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    using Controls = Peldevio.ApplicationFramework.Controls;

    [ElementConverter("GrClockDigital")]
    public class DigitalClockConverter : BorderStyleConverter
    {
        protected override UIElement CreateControl()
        {
            var displayFormat = GetDisplayFormat();
            var digitalClock = new Controls.DigitalClock()
            {
                ShowSeconds = true,
                ShowDayOfWeek = GetValueAsBool("GraphicObject.IDStrings.16769"),
                DisplayFormat = displayFormat
            };
            return digitalClock;
        }

        protected override void SetAdditionalProperties(UIElement control)
        {
            // The base properties go first, so the action and the disabling are applied on top of
            // them.
            base.SetAdditionalProperties(control);
            ConverterApiService.CreateAndAddAction(control, "GraphicObject.IDStrings.16731", "GraphicObject.IDStrings.16722", (string)null);

            if(DisabledForOperatorInput)
                ControlHelper.DisableControl(control);
        }
        
        protected override Point GetSize(UIElement control)
        {
            Size size = SetFont(control);
            return new Point(size.Width, size.Height);
        }

        /// <summary>
        /// Date and time together give DateTime and date alone gives Date. Every other case,
        /// including neither flag being set, falls back to Time.
        /// </summary>
        private Interfaces.DateTimeDisplayFormat GetDisplayFormat()
        {
            bool showDate = GetValueAsBool("GraphicObject.IDStrings.16708");
            bool showTime = GetValueAsBool("GraphicObject.IDStrings.16647");

            if(showDate && showTime)
                return Interfaces.DateTimeDisplayFormat.DateTime;

            if (showDate)
                return Interfaces.DateTimeDisplayFormat.Date;

            return Interfaces.DateTimeDisplayFormat.Time;
        }

        /// <summary>
        /// Empty, so no text is applied to the clock in this step.
        /// </summary>
        protected override void SetText(UIElement control, string identifier)
        {
        }
    }
}
