namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    using System.Windows;
    using System.Windows.Media;

    using Peldevio.ApplicationFramework.Controls.Controls;
    using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers;

    /// <summary>
    /// Class SliderConverter.
    /// Implements the <see cref="Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.MeterConverter" />
    /// </summary>
    /// <seealso cref="Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.MeterConverter" />
    [ElementConverter("GrAnaSlide")]
    public class SliderConverter : MeterConverter
    {
        /// <summary>
        /// Creates the control to convert to.
        /// </summary>
        /// <returns>
        /// Returns a new control of the desired type.
        /// </returns>
        protected override UIElement CreateControl()
        {
            return new Slider();
        }

        /// <summary>
        /// Additional properties which are not part of the property mapping,
        /// or can not be readed from the <see cref="IPropertyMapper"/> have to set in this method.
        /// </summary>
        /// <param name="control"> The control to set the properties at. </param>
        protected override void SetAdditionalProperties(UIElement control)
        {
            // The base call comes first, so the style name and the disabling below are applied
            // after everything the meter converter sets.
            base.SetAdditionalProperties(control);
            ((Slider)control).StyleName = "Slider";
            
            // Slider can not be disabled dynamically - to avoid locking the controll the specific control is disabled during import.
            if (this.DisabledForOperatorInput)
            {
                // A slider cannot be disabled at runtime, so a slider configured as disabled for
                // operator input is disabled once here at import.
                ControlHelper.DisableControl(control);
            }
        }

        /// <summary>
        /// Gets the indicator brush.
        /// </summary>
        /// <returns>
        /// The configured indicator brush.
        /// </returns>
        protected override Brush GetIndicatorBrush()
        {
            // The indicator is always a solid brush taken from the configured indicator colour,
            // never a gradient.
            return new SolidColorBrush(this.GetColorFX("IndicatorStyle/IndicatorColor"));
        }
    }
}
