using System;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
	/// <summary>
	/// Custom XMAL converter/upgrader for MultiSymbol at specified versions (<see cref="ConvertXaml"/>).
	/// </summary>
	[XmlConverterVersion("1.2.93")]
	public class XamlMultiSymbolConverter : XamlConverter
	{
		#region Constants
		/// <summary>
		/// MultiSymbol namespace URI.
		/// </summary>
		public const string MultiSymbolNamespace = @"Peldevio.ApplicationFramework.Controls";

		/// <summary>
		/// MultiSymbol assembly name.
		/// </summary>
		public const string MultiSymbolAssembly = @"Controls";

		/// <summary>
		/// MultiSymbol type name.
		/// </summary>
		public const string MultiSymbolTypeName = "MultiSymbol";

		/// <summary>
		/// Image stretch property name.
		/// </summary>
		public const string StretchPropertyName = "Stretch";
		#endregion

		#region Methods

		/// <summary>
		/// Converts XMAL contained within the XDocument.
		/// </summary>
		/// <param name="document">XAML document to process.</param>
		/// <returns>Returns a bool indicating whether changes were made.</returns>
		protected override bool ConvertXaml(XDocument document)
		{
			bool hasChanged = false;
			// The replacement type is resolved at compile time, so the converter depends on that
			// control assembly being referenced.
			Type newMultiSymbolType = typeof(Peldevio.ApplicationFramework.Controls.Symbol.Symbol);
			#region Implementation


			// Old versions of MultiSymbol directly contained a collection of symbols
			// We must upgrade these to the new version where they contain an Images collection 
			if (ChangeElementType(MultiSymbolNamespace, MultiSymbolTypeName, MultiSymbolAssembly, newMultiSymbolType, document))
			{
				hasChanged = true;
			}

			// Version 10.0.3 contained a Stretch property on MultiSymbol that controlled the stretch of all Images collection
			// In version 10.0.4 this property was removed and the Stretch property is now available on Images
			RemoveStretchProperties(document);

			#endregion
			// The result of RemoveStretchProperties is not included, so a document whose only
			// change was a removed Stretch attribute reports false.
			return hasChanged;
		}

		/// <summary>
		/// Removes the Stretch property from all MultiSymbol elements in the document.
		/// </summary>
		/// <param name="document">XAML document to process.</param>
		/// <returns>Returns a bool indicating whether changes were made.</returns>
		private bool RemoveStretchProperties(XDocument document)
		{
			// The element name is built from namespace, type and assembly, so only MultiSymbol
			// elements in that exact XAML namespace are matched.
			XName multiSymbolName = GetFullXamlTypeName(MultiSymbolNamespace, MultiSymbolTypeName, MultiSymbolAssembly);
			// The matches are copied to a list first so that removing attributes cannot disturb
			// the Descendants enumeration.
			var multiSymbolElements = document.Descendants(multiSymbolName).ToList();
			if (multiSymbolElements.Count == 0)
				return false;

			bool hasChanged = false;

			foreach (XElement multiSymbolElement in multiSymbolElements)
			{
				if (RemoveStretchProperty(multiSymbolElement))
				{
					hasChanged = true;
				}
			}

			return hasChanged;
		}

		/// <summary>
		/// Removes the Stretch attribute from a single MultiSymbol element.
		/// </summary>
		/// <param name="multiSymbolElement">The MultiSymbol element.</param>
		/// <returns>Returns true if the attribute was found and removed.</returns>
		private bool RemoveStretchProperty(XElement multiSymbolElement)
		{
			// Only an unqualified Stretch attribute is matched; a Stretch written as a property
			// element is left in place.
			XAttribute stretchAttribute = multiSymbolElement.Attribute(StretchPropertyName);
			if (stretchAttribute == null)
				return false;

			stretchAttribute.Remove();
			return true;
		}
		#endregion
	}
}
