/*
 * Rewrites one attribute on four groups of elements in the context's XAML document, replacing a
 * fixed text wherever the attribute's value starts with it. Two groups come from FindElements,
 * which takes the same first two arguments and a different third. The other two are every
 * descendant with a given name in one namespace. Each group passes through ReplaceAttributeValues
 * in turn.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
	{
	using System.Collections.Generic;
	using System.Xml.Linq;

    using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
	using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;

	/// <summary>
	/// Converter replacing attribute values of shape elements.
	/// </summary>
	internal sealed class XamlShapesConverter : XamlConverter, IXamlConverter
		{
		private const string Stroke = "Stroke";

		/// <summary>
		/// Converts the xaml document of the context.
		/// </summary>
		/// <param name="context">The pipeline context</param>
		public void Convert(XamlConversionContext context)
			{
			// A missing context or document makes the call a silent no-op.
			if (context?.XmlDocument == null)
				{
				return;
				}
			var drawingElements = FindElements(context.XmlDocument, global::dgk.aair(129317), global::dgk.aair(129566), global::dgk.aair(129547));
			var shapeElements = FindElements(context.XmlDocument, global::dgk.aair(129317), global::dgk.aair(129566), global::dgk.aair(129541));
			var viewBoxElements = context.XmlDocument.Descendants(XNamespace.Get(global::dgk.aair(130045)) + global::dgk.aair(129991));
			var drawingGroupElements = context.XmlDocument.Descendants(XNamespace.Get(global::dgk.aair(130045)) + global::dgk.aair(129922));
			this.ReplaceAttributeValues(drawingElements);
			this.ReplaceAttributeValues(shapeElements);
			this.ReplaceAttributeValues(viewBoxElements);
			this.ReplaceAttributeValues(drawingGroupElements);
			}

		private void ReplaceAttributeValues(IEnumerable<XElement> elements)
			{
			foreach (var element in elements)
				{
				// A missing attribute yields null and is skipped, together with empty or
				// whitespace values.
				var value = element.Attribute(global::dgk.aair(130216))?.Value;
				if (string.IsNullOrWhiteSpace(value))
					{
					continue;
					}

				if (!value.StartsWith(global::dgk.aair(130197)))
					{
					continue;
					}

				// Replace changes every occurrence, not only the leading one: with prefix P and
				// replacement Q, the value PxP becomes QxQ.
				var newValue = value.Replace(global::dgk.aair(130197), global::dgk.aair(130191));
				element.SetAttributeValue(global::dgk.aair(130216), newValue);
				}
			}
        }
}
