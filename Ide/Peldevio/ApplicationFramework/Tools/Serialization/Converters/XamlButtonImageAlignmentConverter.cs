/*
 * Rewrites the image layout of Button elements in a XAML document so that a single ImageAlignment
 * attribute describes where the image sits. ConvertXaml finds every Button by its full XAML type
 * name and hands each one to ConverterElement. ConverterElement first asks IsElementNeedsUpdate
 * whether any legacy image attribute is present, then maps the horizontal alignment into
 * ImageAlignment. The document is edited in place, and the result reports whether any element
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
	[XmlConverterVersion("1.2.192")]
	public class XamlButtonImageAlignmentConverter : XamlConverter
	{
		public const string ObjectNamespace = "Peldevio.ApplicationFramework.Controls";
		public const string ObjectAssembly = "Controls";
		public const string TypeName = "Button";
		public const string ImageAlignmentPropertyName = "ImageAlignment";
		public const string ImageHorizontalAlignmentPropertyName = "ImageHorizontalAlignment";
		public const string ImageVerticalAlignmentPropertyName = "ImageVerticalAlignment";
		public const string ImageStretchPropertyName = "ImageStretch";
		public const string ImageMarginPropertyName = "ImageMargin";
		public const string ImageWidthPropertyName = "ImageWidth";
		public const string ImageHeightPropertyName = "ImageHeight";
		public const string SymbolIntervalMapperPropertyName = "SymbolIntervalMapper";

		protected override Boolean ConvertXaml(XDocument document)
		{
			// Stays false unless at least one Button is rewritten, so a document with no matching
			// elements reports no change.
			Boolean flag = false;
			XName fullXamlTypeName = XamlConverter.GetFullXamlTypeName(ObjectNamespace, ObjectAssembly, TypeName);

			using (IEnumerator<XElement> enumerator = document.Descendants(fullXamlTypeName).GetEnumerator())
			while (enumerator.MoveNext())
			{
				XElement current = enumerator.Current;
				if (!this.ConverterElement(current))
					continue;
				flag = true;
			}
			return flag;
		}

		private bool ConverterElement(XElement element)
		{
			// Elements carrying none of the six legacy image attributes are left untouched and do
			// not count as changed.
			if (!IsElementNeedsUpdate(element))
				return false;
			XAttribute xattribute1 = element.Attribute((XName)"ImageHorizontalAlignment");
			if (xattribute1 != null)
			{
				// The comparison is case-sensitive, so any value other than exactly Left or Right,
				// such as Center, ends up as TopCenter.
				if (xattribute1.Value == "Left")
				{
					element.SetAttributeValue("ImageAlignment", (object)"TopLeft");
				}
				else
				{
					if (xattribute1.Value == "Right")
					{
						element.SetAttributeValue("ImageAlignment", (object)"TopRight");
						element.SetAttributeValue("ImageHorizontalAlignment", (object)"Center");
						element.SetAttributeValue("ImageVerticalAlignment", (object)"Center");
					}
					else
					{
						element.SetAttributeValue("ImageAlignment", (object)"TopCenter");
					}
				}
				// The legacy horizontal attribute is dropped once its value has been mapped into
				// ImageAlignment.
				xattribute1.Remove();
			}
			else
			{
				// Reached when only other legacy attributes, such as ImageMargin, are present; the
				// image gets TopCenter and both alignments are written as Center.
				element.SetAttributeValue("ImageAlignment", (object)"TopCenter");
				element.SetAttributeValue("ImageHorizontalAlignment", (object)"Center");
				element.SetAttributeValue("ImageVerticalAlignment", (object)"Center");
			}
			return true;
		}

		private static bool IsElementNeedsUpdate(XElement element)
		{
			// Only the presence of these attributes is checked; their values are not inspected.
			return element.Attribute((XName)"ImageHorizontalAlignment") != null || element.Attribute((XName)"ImageVerticalAlignment") != null || (element.Attribute((XName)"ImageMargin") != null || element.Attribute((XName)"ImageWidth") != null || element.Attribute((XName)"ImageHeight") != null) || element.Attribute((XName)"ImageStretch") != null;
		}
	}
}
