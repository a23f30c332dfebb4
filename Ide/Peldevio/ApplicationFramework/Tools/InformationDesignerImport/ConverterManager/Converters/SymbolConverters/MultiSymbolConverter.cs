/*
 * Converts a GrMultiSymbol element into a symbol control with sixteen state images. After the base
 * property setup, it binds the control's value through the expression string operand and then
 * applies the click-through settings.
 */
using System.Windows;
using Peldevio.ApplicationFramework.Interfaces;
using PeldevioResources = Peldevio.ApplicationFramework.Resources;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.SymbolConverters
{
    [ElementConverter(@"GrMultiSymbol")]
    public class MultiSymbolConverter : AdvancedSymbolBaseConverter
    {
        private const int ValueMax = 16;

        protected override void AddSymbolsToControl(IMultiSymbol multiSymbol)
        {
            // Images are added for states 0 through ValueMax - 1, each under its state number.
            for (int i = 0; i < ValueMax; i++)
            {
                // Each image name is the ImageBaseMultiState text with the state number appended
                // and no separator, so state 3 uses that text followed by "3".
                AddSymbol(multiSymbol, string.Format(@"{0}{1}", PeldevioResources.ElementNames.ImageBaseMultiState, i), i);
            }
        }
        protected override void SetAdditionalProperties(UIElement control)
        {
            base.SetAdditionalProperties(control);
            SetDataItemBinding(PeldevioResources.ElementNames.ExpressionStringOperand, control);
            SetClickThroughProperties(control);
        }
    }
}
