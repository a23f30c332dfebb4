using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Controls.Controls;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
	/// <summary>
	/// Xaml converter for meter controls.
	/// </summary>
	[XmlConverterVersion("1.10.105")]
	public class XamlMeterConverter : XamlConverter
	{
		#region Constants

		/// <summary>
		/// The circular meter namespace.
		/// </summary>
		public const string CircularMeterNamespace = "Peldevio.ApplicationFramework.Controls.Controls";

		/// <summary>
		/// The circular meter assembly.
		/// </summary>
		public const string CircularMeterAssembly = "Controls";

		/// <summary>
		/// The circular meter type name.
		/// </summary>
		public const string CircularMeterTypeName = "CircularMeter";
		#endregion

		#region Methods

		/// <summary>
		/// Converts the XML document of the control.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <returns>
		/// A value indicating whether anything in the document has been converted.
		/// </returns>
		protected override Boolean ConvertXaml(XDocument document)
		{
			Boolean retVal = ConvertCircularMeterElements(document);

			return retVal;
		}

		/// <summary>
		/// Converts the low and high regions of all the circular meter elements in the document.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <returns>A value indicating if something been changed in the document.</returns>
		private bool ConvertCircularMeterElements(XDocument document)
		{
			bool elementConverted = false;
			XName circularMeterTypeName = XamlConverter.GetFullXamlTypeName(CircularMeterNamespace, CircularMeterAssembly, CircularMeterTypeName);

			List<XElement> circularMeterElements = document.Descendants(circularMeterTypeName).ToList();
			if (circularMeterElements.Count > 0)
			{
				foreach (XElement element in circularMeterElements)
				{
					// Both the low region and the high region of the element are converted.
					if (this.ConvertCircularMeterElement(element) | this.ConvertHighLowRegionElement(element))
					{
						elementConverted = true;
					}
				}
			}
			return elementConverted;
		}

		/// <summary>
		/// Converts the circular meter element low region.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns>A value indicating if something been changed in the element.</returns>
		private bool ConvertCircularMeterElement(XElement element)
		{
			XAttribute lowRegionMinAttr = element.Attribute(CircularMeter.LowRegionMinimumProperty.Name);
			XAttribute lowRegionMaxAttr = element.Attribute(CircularMeter.LowRegionMaximumProperty.Name);

			// If one of the properties does not exist, no need to do something.
			if (lowRegionMinAttr == null || lowRegionMaxAttr == null)
			{
				return false;
			}

			// Reached only when both low region attributes exist; neither old value is read, both
			// are replaced.
			XAttribute minRobotValueAttr = element.Attribute(Meter.MinimumProperty.Name);

			// A meter without a Minimum attribute gets "0" as the low region minimum.
			string minValue = "0";
			if (minRobotValueAttr != null)
			{
				minValue = minRobotValueAttr.Value;
			}

			// The low region minimum takes the meter minimum.
			XAttribute circularRegionAttr = new XAttribute(CircularMeter.LowRegionMinimumProperty.Name, minValue);

			XAttribute maxRobotValueAttr = element.Attribute(Meter.MaximumProperty.Name);

			string maxValue = "1000";
			if (maxRobotValueAttr != null)
			{
				maxValue = maxRobotValueAttr.Value;
			}

			// Worked example: a maximum of 100 gives a low region maximum of 100000, and a meter
			// without a Maximum attribute gives 1000000.
			Double circularMeterLowRegion = 1000 * Convert.ToDouble(maxValue, CultureInfo.InvariantCulture);

			XAttribute circularMeterLowRegionMax = new XAttribute(CircularMeter.LowRegionMaximumProperty.Name, circularMeterLowRegion);

			// Remove previous attributes before the converted ones are added.
			lowRegionMinAttr.Remove();
			// Adding an attribute whose name is still on the element throws, so both old
			// attributes must go before the new ones are added.
			lowRegionMaxAttr.Remove();

			element.Add(circularRegionAttr);
			element.Add(circularMeterLowRegionMax);
			return true;
		}

		/// <summary>
		/// Converts the high region on the element
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns>A value indicating if something been changed in the element.</returns>
		private bool ConvertHighLowRegionElement(XElement element)
		{
			XAttribute highRegionMinAttr = element.Attribute(CircularMeter.HighRegionMinimumProperty.Name);
			XAttribute highRegionMaxAttr = element.Attribute(CircularMeter.HighRegionMaximumProperty.Name);

			// If one of the properties does not exist, no need to do something.
			if (highRegionMinAttr == null || highRegionMaxAttr == null)
			{
				// With either high region attribute missing the element keeps its high region
				// unchanged, independent of the low region result.
				return false;
			}

			XAttribute maxRobotValueAttr = element.Attribute(Meter.MaximumProperty.Name);

			// Without a Maximum attribute the high region maximum becomes "1000" and the high
			// region minimum 1000000.
			string maxValue = "1000";
			if (maxRobotValueAttr != null)
			{
				maxValue = maxRobotValueAttr.Value;
			}

			// The high region maximum takes the meter maximum.
			XAttribute highRegion = new XAttribute(CircularMeter.HighRegionMaximumProperty.Name, maxValue);

			// Worked example: a maximum of 50 gives a high region maximum of 50 and a high region
			// minimum of 50000.
			Double circularMeterHighRegion = 1000 * Convert.ToDouble(maxValue, CultureInfo.InvariantCulture);

			XAttribute circularMeter = new XAttribute(CircularMeter.HighRegionMinimumProperty.Name, circularMeterHighRegion);

			// Remove previous attributes before the converted ones are added.
			highRegionMinAttr.Remove();
			highRegionMaxAttr.Remove();

			element.Add(highRegion);
			element.Add(circularMeter);
			return true;
		}

		#endregion
	}
}
