/*
 * Wires an LED symbol already placed on the template screen to the element's LED_Tag data
 * connection and to blink dynamics. DoConvert finds the template screen by name and picks the
 * single symbol named templateLED followed by LED_Number. It binds the tag to that symbol, then
 * drives IsBlinkEnabled and BlinkInterval through two named expressions whose formulas are the
 * constants below. An empty template screen name, a project item that is not a designer item, or a
 * missing symbol ends the conversion with no changes.
 */
using System.Globalization;
using System.Linq;
using System.Windows;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Controls.Blink;
using Peldevio.ApplicationFramework.Controls.Dynamics;
using Peldevio.ApplicationFramework.Controls.Symbol;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    using Symbol = Peldevio.ApplicationFramework.Controls.Symbol.Symbol;

    [ElementConverter("LED")]
    public class LedConverter : DynamicsPropertyConverterBase
    {
        private const string TemplateLedName = "templateLED";
        private const string LedBlinkingTagName = "LED_Blinking";
        private const string LedBlinkingDescription = "Controls the blinking of the LEDs.";
        /// <summary>
        /// Blinking is on when the value is 17 or more.
        /// </summary>
        private const string LedBlinkingValueExpressionResourceName = "value >= 17";
        private const string LedBlinkingFrequencyTagName = "LED_Blinking_Frequency";
        private const string LedBlinkingFrequencyDescription = "Controls the blinking frequency of the LEDs";
        /// <summary>
        /// Picks the interval by thresholds: a value of 70 gives 1667, 50 gives 833, 40 gives 400,
        /// and anything below 33 gives 200.
        /// </summary>
        private const string LedBlinkingFrequencyValueExpressionResourceName = "(value >= 65) ? 1667 : (value >= 49) ? 833 : (value >= 33) ? 400 : 200";
        private readonly ILazy<IProjectItemFinder> projectItemFinder;

        public LedConverter()
            : this(ServiceContainerCF.GetServiceLazy<IProjectItemFinder>())
        {
        }

        public LedConverter(ILazy<IProjectItemFinder> projectItemFinder)
        {
            this.projectItemFinder = projectItemFinder;
        }

        protected override void DoConvert()
        {
            if (string.IsNullOrEmpty(this.InformationDesignerImportService.TemplateScreenName))
            {
                return;
            }

            var ledNumber = this.GetValueAsInt("LED_Number");
            var ledTag = this.GetDataConnectionString("LED_Tag", null);
            var templateScreen = this.projectItemFinder.Value.GetProjectItem(this.InformationDesignerImportService.TemplateScreenName) as IDesignerProjectItem;
            // A project item that is not an IDesignerProjectItem makes templateScreen null, and
            // that null carries through to symbol and ends in the return below.
            var screenDesigner = templateScreen?.DesignerHost.GetService<IScreenDesignerView>();
            // The name is built with invariant culture, so LED_Number 3 matches templateLED3;
            // SingleOrDefault throws if several elements share that name.
            var symbol = screenDesigner?.Elements.OfType<Symbol>().SingleOrDefault(x => x.Name == TemplateLedName + ledNumber.ToString(CultureInfo.InvariantCulture));
            if (symbol == null)
            {
                return;
            }

            this.ConversionHelper.SetDataItemBinding(ledTag, symbol, true);
            AddExpression(LedBlinkingTagName, LedBlinkingDescription, LedBlinkingValueExpressionResourceName);
            this.SetupBoolDynamic(symbol, BlinkProperties.IsBlinkEnabledProperty, 1);
            // Both blink properties are bound to the expression names added here, so each property
            // follows the result of its expression.
            this.BindExpression(symbol, BlinkProperties.IsBlinkEnabledProperty, LedBlinkingTagName);
            this.BindExpression(symbol, BlinkProperties.BlinkIntervalProperty, LedBlinkingFrequencyTagName);
            SetupBlinkingFrequencyWithExpressionDynamic(symbol, BlinkProperties.BlinkIntervalProperty);
            AddExpression(LedBlinkingFrequencyTagName, LedBlinkingFrequencyDescription, LedBlinkingFrequencyValueExpressionResourceName);
        }

        /// <summary>
        /// Wraps the control and property in a RawDynamicsBinder and applies it; the cast throws if
        /// the control is not a FrameworkElement.
        /// </summary>
        private void SetupBlinkingFrequencyWithExpressionDynamic(UIElement control, DependencyProperty dependencyProperty)
        {
            var dynamic = new RawDynamicsBinder((FrameworkElement)control, dependencyProperty);
            this.ApplyDynamics(dynamic);
        }
    }
}
