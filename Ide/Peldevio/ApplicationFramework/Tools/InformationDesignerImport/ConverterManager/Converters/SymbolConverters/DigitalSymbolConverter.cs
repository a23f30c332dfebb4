/*
 * Converts a GrDigSymbol element into a two-state symbol control. AddSymbolsToControl registers
 * one image for state 0 and one for state 1. SetAdditionalProperties runs the base setup, then
 * binds the data item with a toggle action, and disables the control when operator input is off.
 */
using PeldevioResources = Peldevio.ApplicationFramework.Resources;
using System.Windows;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.SymbolConverters
{
    [ElementConverter(@"GrDigSymbol")]
    public class DigitalSymbolConverter : AdvancedSymbolBaseConverter
    {
        protected override void AddSymbolsToControl(IMultiSymbol multiSymbol)
        {
            // The integer argument is the state value the image is shown for.
            AddSymbol(multiSymbol, PeldevioResources.ElementNames.ImageDigitalInputState0, 0);
            AddSymbol(multiSymbol, PeldevioResources.ElementNames.ImageDigitalInputState1, 1);
        }

        protected override void SetAdditionalProperties(UIElement control)
        {
            base.SetAdditionalProperties(control);
            SetDataItemBindingAndToggleAction();
            if (DisabledForOperatorInput)
            {
                ControlHelper.DisableControl(control);
            }
        }
    }
}
