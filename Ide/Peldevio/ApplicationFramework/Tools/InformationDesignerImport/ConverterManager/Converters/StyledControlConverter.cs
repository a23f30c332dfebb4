using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters;

using System.Windows;
using Peldevio.ApplicationFramework.Common.Graphics.Controls;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// A converter with support for a render style
    /// </summary>
    public class StyledControlConverter : OffsetGainConverter
    {
        /// <summary>
        /// Sets additional properties like startValue and endValue.
        /// </summary>
        /// <param name="control">UIElement on wich the properties are set.</param>
        protected override void SetAdditionalProperties(UIElement control)
        {
            base.SetAdditionalProperties(control);
            // This runs after the base properties, so the style name set here is the final value.
            this.SetStyle((Peldevio.ApplicationFramework.Controls.Controls.RenderableControl)control);
        }

        private void SetStyle(Peldevio.ApplicationFramework.Controls.Controls.RenderableControl control)
        {
            string styleName = StyleHelper.PeldevioStyleNameBase;

            // On touchscreen terminals the touchscreen suffix is appended to the base style name.
            // Otherwise the base name is used alone.
            if (StyleHelper.CurrentTerminalGroup == Peldevio.ApplicationFramework.Interfaces.TerminalGroup.Touchscreen)
                styleName = styleName + StyleHelper.PeldevioTouchscreenPartOfName;

            control.StyleName = styleName;
        }

    }
}
