/*
 * Converts "GrAnaFill" elements into the base ellipse and adds brush dynamics to its stroke. Every
 * entry of ColorMapHelper.DefaultColorMap becomes a one-value interval whose colour comes from the
 * entry's 555-bit value. Any value outside the map shows red. The filled mapper is bound to the
 * data connection through ApplyDynamics. Subclasses can override both the binder setup and the way
 * the map is applied.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Shapes;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Controls.Dynamics;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.FillConverters
{
	[ElementConverter("GrAnaFill")]
	internal class AnalogFillConverter : FillConverterBase
	{
		protected override string KeyPrefix
		{
			get { return "GrAnaFill"; }
		}

        /// <summary>
        /// The dynamics go on the stroke, because the base SetFillColor makes the fill transparent.
        /// </summary>
        protected override void SetAdditionalProperties(UIElement control)
        {
            base.SetAdditionalProperties(control);
            ApplyColorMapDynamics(Shape.StrokeProperty);
        }

        private void ApplyColorMapDynamics(DependencyProperty property)
        {
            BrushDynamicsConverter brushConverter;
            BrushCFIntervalMapper brushMapper;
            var binding = SetupBindingAndConverterAndIntervalMapper(property, out brushConverter, out brushMapper);
            DoApplyColorMapDynamics(ColorMapHelper.DefaultColorMap, brushMapper, brushConverter, binding);
        }

        /// <summary>
        /// Casts the binder's Converter to BrushDynamicsConverter. A binder with any other
        /// converter type throws here.
        /// </summary>
        protected virtual IDynamicsBinder SetupBindingAndConverterAndIntervalMapper(DependencyProperty property, out BrushDynamicsConverter brushConverter, out BrushCFIntervalMapper brushMapper)
        {
            IDynamicsBinder binding = new BrushDynamicsBinder((FrameworkElement)ConvertedControl, property);
            brushConverter = (BrushDynamicsConverter)binding.Converter;
            brushMapper = new BrushCFIntervalMapper { DefaultValue = new BrushCF(System.Drawing.Color.Red) };
            return binding;
        }

        /// <summary>
        /// Each key K maps only the input value K; for example, entry (3, v) colours input 3 with
        /// the colour decoded from v. The mapper is assigned before ApplyDynamics so the binding
        /// goes live with the full map. A binder that is not a BrushDynamicsBinder fails the cast.
        /// </summary>
        protected virtual void DoApplyColorMapDynamics(IDictionary<int, int> colorMap, BrushCFIntervalMapper brushMapper, BrushDynamicsConverter brushConverter, IDynamicsBinder binding)
        {
            foreach (var entry in colorMap)
            {
                brushMapper.AddInterval(entry.Key, entry.Key, new BrushCF(ColorMapHelper.Convert555BitToColor(entry.Value)));
            }
            brushConverter.BrushIntervalMapper = brushMapper;
            ApplyDynamics((BrushDynamicsBinder)binding);
        }
    }
}
