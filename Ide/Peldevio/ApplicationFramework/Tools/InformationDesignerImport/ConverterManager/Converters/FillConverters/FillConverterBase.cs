/*
 * Base for fill indicators. It draws an ellipse whose side is the source panel height divided by
 * 45, with a transparent fill, and moves it up and left by a twenty-fifth of that side. After
 * conversion it logs a warning naming the subclass's KeyPrefix. Subclasses add stroke colour
 * dynamics through ApplyDynamics, which binds them to the "ACTIVE_VAR_Connect" data connection.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Dynamics;
using Peldevio.ApplicationFramework.Controls.OpcClient.Bindings;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.FillConverters
{
	internal abstract class FillConverterBase : ShapeAreaConverter
    {
        private const string StrokeColorKey = "STROKE_COLOR_KEY";

		protected override void DoConvert()
		{
			base.DoConvert();

			// The warning is logged only when base conversion produced a control.
			if (ConvertedControl == null)
			{
				return;
			}

			LogWarning();
		}

		protected override UIElement CreateControl()
		{
			// Starts with no stroke or fill brush; SetFillColor and SetStrokeAppearance supply
			// them later in the conversion.
			return new Ellipse
				   {
					   Stroke = null,
					   Fill = null
				   };
		}

		protected override void SetFillColor()
		{
			var color = Colors.Transparent;
			// Reads the adapter's DefaultFillInfo, replaces its brush with a transparent one, and
			// assigns it back.
			var appearanceAdapter = ConversionHelper.GetAppearanceAdapter(ConvertedControl);
			IFillInfo infoObj = appearanceAdapter.DefaultFillInfo;
			infoObj.Brush = new SolidColorBrush(color);
			appearanceAdapter.DefaultFillInfo = infoObj;
		}

		protected override void SetStrokeAppearance()
		{
			ConversionHelper.SetStrokeAppearance(ConvertedControl, 0, StrokeColorKey);
		}

		protected override System.Windows.Point GetSize(UIElement control)
		{
			// Uses the same value for width and height, so the ellipse is a circle.
			return new Point(Size, Size);
		}

		protected override double GetTop()
		{
			// For a panel height of 450, Size is 10, so the top sits 0.4 above the original Y.
			return OriginalPosition.Y - (Size / 25.0);
		}

		protected override double GetLeft()
		{
			return OriginalPosition.X - (Size / 25.0);
		}

        protected abstract string KeyPrefix { get; }

        private double Size
		{
			// For example, a height of 450 gives 10.
			get { return InformationDesignerImportService.SourcePanelScreenSize.Height / 45; }
		}

        protected void ApplyDynamics<T>(T binding) where T : DynamicsBinder
        {
            // Connects the binding to the "ACTIVE_VAR_Connect" data connection and then applies it
            // as a one-item list.
            binding.Source = DataItemBindingSourceDescription.Create(GetDataConnectionString("ACTIVE_VAR_Connect", null), null);
            DynamicsBinder.Apply(new List<T> { binding });
        }

        private void LogWarning()
        {
            ConverterManager.ImportLogger.LogWarning(string.Format(TextsIde.ConvertedFill, KeyPrefix));
        }
    }
}
