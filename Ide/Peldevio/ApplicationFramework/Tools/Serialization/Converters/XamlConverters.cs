using Peldevio.ApplicationFramework.Tools.DataLogger;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml.Linq;

	/// <summary>
	/// This converter adds a cacheable attribute for all ScreenWindow elements in the result set with a default value of true. 
	/// </summary>
	/// <remarks>
	/// This converter is version 2.20.930
	/// </remarks>
	[XmlConverterVersion("2.20.930")]
	public class XamlCacheableScreenWindowConverter : XamlConverter
	{
		private const string ScreenWindowElementName = "ScreenWindow";
		private const string IsCacheableAttributeName = "IsCacheable";

		protected override bool ConvertXaml(XDocument document)
		{
			var root = document.Root;
			if (root != null)
			{
				if (root.Name.LocalName == ScreenWindowElementName)
				{
					// An existing attribute keeps its value, so running the converter again leaves
					// the file unchanged.
					if (!root.Attributes(IsCacheableAttributeName).Any())
					{
						var attribute = new XAttribute(IsCacheableAttributeName, true);

						root.Add(attribute);
					}

					// True is returned for every screen window root, whether or not an attribute
					// was added.
					return true;
				}
			}

			return false;
		}
	}

	/// <summary>
	/// Converts data logger minimum log items to save to maximum number of log items.
	/// </summary>
	/// <remarks>
	/// This converter is version 2.20.1318.0
	/// </remarks>
	[XmlConverterVersion("2.20.1318.0")]
	public class XamlDataloggerMaxNumberOfLogItemsConverter : XamlConverter
	{
		public const String OldAttributeName = "MinimumItemsToSave";
		public const String CurrentAttributeName = "MaxNumberOfLogItems";

		protected override bool ConvertDesigner(String folderPath, XDocument document)
		{
			if (document.Root != null)
			{
				// Every DataLogger child must carry the type attribute; one without it throws
				// here, since Value is read before the filter. Only the first matching logger is
				// converted.
				var dataLoggerElement = document.Root.Elements("DataLogger")
					.Select(a => new { Element = a, Type = a.Attribute(XmlConverterManager.TypeAttributeName).Value })
					.Where(a => a.Type.StartsWith(typeof(DataLogger.DataLogger).FullName))
					.Select(a => a.Element)
					.FirstOrDefault();

				if (dataLoggerElement == null)
				{
					// A designer without a data logger reports no conversion, while a logger that
					// lacks the old attribute still reports true.
					return false;
				}

				var oldAttribute = dataLoggerElement.Attribute("MinimumItemsToSave");

				if (oldAttribute != null)
				{
					// Remove only detaches the attribute, so its Value stays readable for the copy
					// on the next line.
					oldAttribute.Remove();
					dataLoggerElement.Add(new XAttribute("MaxNumberOfLogItems", oldAttribute.Value));
				}

				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Converts the XamlDatabaseExportActionSortOrderConverter SortOrder from a string to a number. 
	/// </summary>
	/// <remarks>
	/// The sortOrder was wroten as a string in the Designer file. 
	/// Now it needs to be a number in the Designer file to work with SortOrder to make it be correct order in Action view.
	/// This converter is version 2.20.1000
	/// </remarks>
	[XmlConverterVersion("2.20.1000")]
	public class XamlDatabaseExportActionSortOrderXamlConverter : XamlConverter
	{
		/// <inheritdoc />
		protected override bool ConvertDesigner(string folderPath, XDocument document)
		{
			// Descendants matches the whole tree, so nested action lists are numbered too, in
			// document order.
			var elementCandidates = document.Descendants("ElementCandidate");

			// The first attribute is taken to hold the type name; an element with no attributes
			// throws here.
			var records = elementCandidates.Where(m => m.FirstAttribute.Value.Contains("DatabaseExportAction")).ToList();

			if (records.Any())
			{
				// Numbering starts at 1000 and rises by one per matching record, e.g. three
				// actions get 1000, 1001 and 1002. A record whose order is kept still consumes a
				// number, leaving a gap.
				int counter = 1000;

				foreach (var record in records)
				{
					// set sort order
					SetSortOrder(record, counter++);
				}

				return true;
			}

			return false;
		}

		private void SetSortOrder(XElement record, int sortOrder)
		{
			// Only a missing order or the placeholder "Z" is replaced; any other existing value is
			// left as it is.
			if (record.Attribute("SortOrder") == null || record.Attribute("SortOrder").Value == "Z")
			{
				record.SetAttributeValue("SortOrder", sortOrder);
			}
		}
	}
}
