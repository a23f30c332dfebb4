using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.DataLogger;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
	/// <summary>
	/// Removes the TableName property from every DataLogger.
	/// </summary>
	[XmlConverterVersion("2.15.5726")]
    public class XmlRemoveTableNameInDataLoggers : XmlConverter
    {
		private const string DataLoggerTypeName = "Peldevio.ApplicationFramework.Tools.DataLogger.DataLogger";
		private const string TableNameElementName = "TableName";
		private const string FrameworkXmlNamespace = "urn:Peldevio.ApplicationFramework.Serializer";

		protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
        // Only elements named DataLogger whose type attribute contains the DataLogger type name
        // are kept. Contains rather than equality also matches type values that carry extra text,
        // such as an assembly-qualified name.
        var dataloggers = document.Descendants(XName.Get("DataLogger")).Where(IsTableNameElement);
        return RemoveDataLoggerTableName(dataloggers);
    }

		/// <summary>
		/// This method removes all <see cref="TableNameElementName"/> attributes from the given collection.
		/// Returns false when there was nothing to remove.
		/// </summary>
		private bool RemoveDataLoggerTableName(IEnumerable<XElement> dataLoggers)
        {
            // ToArray materialises the lazy query before anything is removed. Removing attributes
            // while the query is still being enumerated would change the tree underneath it.
            XAttribute[] tableNameAttributes = dataLoggers.Attributes(XName.Get(TableNameElementName, FrameworkXmlNamespace)).ToArray();
            // Returning false tells the caller this document was left unchanged.
            if (tableNameAttributes.Length == 0)
                return false;

            foreach (XAttribute tableNameElement in tableNameAttributes)
                tableNameElement.Remove();
            return true;
        }

		/// <summary>
		/// Determines whether the given element contains the attribute <see cref="Serialization.Conversion.XmlConverterManager.TypeAttributeName"/>,
		/// and if the value of the attribute has a value that is the type <see cref="DataLoggerTypeName"/>.
		/// </summary>
		private bool IsTableNameElement(XElement element)
        {
            // The type attribute is looked up without a namespace. Elements that lack it are
            // skipped rather than treated as data loggers.
            XAttribute typeAttribute = element.Attribute(XName.Get(XmlConverterManager.TypeAttributeName, string.Empty));
            return typeAttribute != null && typeAttribute.Value.Contains(DataLoggerTypeName);
        }
    }
}
