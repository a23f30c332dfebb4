/*
 * Converts an imported meter's stored settings onto a Meter control. The base styled conversion
 * runs first, using the text-colour tag this class sets. Then the scale range and tick counts are
 * set, the font only when a font name exists, the fill and needle brushes on the converted
 * control, and the orientation for linear meters. Last come the data binding and, when a data
 * connection string is present, the offset and gain on its tag.
 */
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
	public class MeterConverter : StyledControlConverter
	{
		private const string NeedleColor = "ScaleColor";
		private const string Base3DColor = "IndicatorColor";

		private readonly ILazy<IInformationDesignerImportService> m_InformationDesignerImportService;

		public MeterConverter()
			: this(ServiceContainerCF.GetServiceLazy<IInformationDesignerImportService>())
		{
		}

		public MeterConverter(ILazy<IInformationDesignerImportService> informationDesignerImportService)
		{
			this.m_InformationDesignerImportService = informationDesignerImportService;
		}

		protected override void SetAdditionalProperties(UIElement control)
		{
			Meter meter = null;
			string dataConnectionString = null;

			// Assigned before the base call so that call runs with this tag already in place.
			m_FontColorTag = "TextColorIndicator";
			base.SetAdditionalProperties(control);
			meter = (Meter)control;
			SetMeterMinAndMax(meter);
			SetFontWithNullCheck(meter);
			SetIndicatorFill();
			SetOrientation();
			SetDataItemBinding("DataConnectionString", meter);
			dataConnectionString = GetDataConnectionString("DataConnectionString", null);
			if (!string.IsNullOrEmpty(dataConnectionString))
			{
				SetOffsetAndGainOnTag(dataConnectionString, "UnitOffset", "UnitTextHeight", "Precision", "GainUnits");
			}
		}

		private void SetFontWithNullCheck(Meter meter)
		{
			if (!string.IsNullOrEmpty(GetValue("FontName")))
			{
				SetFont(meter);
			}
		}

		private void SetMeterMinAndMax(Meter meter)
		{
			double majorTickIntervalCoefficient = 0;
			meter.Minimum = GetValueAsDouble("Minimum");
			meter.Maximum = GetValueAsDouble("Maximum");
			double majorTickInterval = GetValueAsDouble("MajorTickInterval");
			// With no major interval the whole range becomes one interval, so the coefficient
			// below is 2 and ticks sit only at both ends.
			if (majorTickInterval == 0)
			{
				majorTickInterval = meter.Maximum - meter.Minimum;
			}

			// For example, range 0 to 100 with interval 10 gives floor(10) + 1 = 11 major ticks;
			// the count is capped at 61.
			majorTickIntervalCoefficient = (int)Math.Floor((meter.Maximum - meter.Minimum) / majorTickInterval) + 1;
			if (majorTickIntervalCoefficient > 61)
			{
				majorTickIntervalCoefficient = 61;
			}

			meter.MajorTickCount = (int)majorTickIntervalCoefficient;
			double minorTickInterval = GetValueAsDouble("MinorTickInterval");
			if (minorTickInterval == 0)
			{
				// A zero minor interval means no minor ticks, and it also avoids dividing by zero
				// below.
				meter.MinorTickCount = 0;
			}
			else
			{
				// For example, range 100, minor interval 2 and 11 major ticks give floor(50) / 10 =
				// 5, minus 1 = 4.
				meter.MinorTickCount = (int)(Math.Floor((meter.Maximum - meter.Minimum) / minorTickInterval) / (majorTickIntervalCoefficient - 1)) - 1;
			}
		}

		private void SetIndicatorFill()
		{
			IAppearanceAdapter adapter = ConversionHelper.GetAppearanceAdapter(ConvertedControl);
			if (adapter == null)
			{
				return;
			}

			foreach (IFillInfo fillInfo in adapter.FillInfoList)
			{
				// The "Fill" property takes the indicator brush; the needle property takes a solid
				// colour read under the same name.
				if (fillInfo.DependencyProperty.Name == "Fill")
				{
					fillInfo.Brush = GetIndicatorBrush();
					adapter.ApplyFillInfo("Fill", fillInfo);
					continue;
				}
				else if (fillInfo.DependencyProperty.Name == NeedleColor)
				{
					fillInfo.Brush = new SolidColorBrush(GetColorFX(NeedleColor));
					adapter.ApplyFillInfo(NeedleColor, fillInfo);
				}
			}
		}

		private void SetOrientation()
		{
			// Only linear meters have an orientation, so any other meter keeps its own.
			LinearMeterBase linearMeter = (ConvertedControl) as LinearMeterBase;
			if (linearMeter == null)
			{
				return;
			}

			var orientation = GetValue("Orientation", true);
			Orientation barOrientation = Orientation.Horizontal;

			// Only the strings "90" and "270" give a vertical bar; any other value, including
			// none, stays horizontal.
			if (orientation == "90" || orientation == "270")
			{
				barOrientation = Orientation.Vertical;
			}

			linearMeter.Orientation = barOrientation;
		}

		protected virtual Brush GetIndicatorBrush()
		{
			// The `== true` test treats a null monochrome flag as false; when true, alpha is
			// dropped from each colour value read.
			var removeAlpha = m_InformationDesignerImportService.Value.SourcePanelIsMonochrome == true;
			return ConversionHelper.CreateBrush(
				GetValueAsInt(Base3DColor, removeAlpha),
				GetValueAsInt("Alpha", removeAlpha),
				GetValue("MutedColor", removeAlpha));
		}
	}
}
