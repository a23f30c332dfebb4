/*
 * Reports Shape.FillProperty for both background and foreground color once the converted shape has
 * a Fill. Otherwise it uses ShapeConverter's properties.
 */
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
	public class ShapeAreaConverter : ShapeConverter
	{
		public override System.Windows.DependencyProperty BackgroundColorDependencyProperty
		{
			get
			{
				// ConvertedControl must be a Shape, or this cast throws.
				if (((System.Windows.Shapes.Shape)ConvertedControl).Fill != null)
					return System.Windows.Shapes.Shape.FillProperty;

				return base.BackgroundColorDependencyProperty;
			}
		}

		public override System.Windows.DependencyProperty ForegroundColorDependencyProperty
		{
			get
			{
				if (((System.Windows.Shapes.Shape)ConvertedControl).Fill != null)
					return System.Windows.Shapes.Shape.FillProperty;

				return base.ForegroundColorDependencyProperty;
			}
		}
	}
}
