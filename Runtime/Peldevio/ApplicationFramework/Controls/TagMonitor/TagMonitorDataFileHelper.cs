/*
 * Saves a map from tag monitor name to tag names as an XML file in the application startup folder,
 * and reads it back. Writing builds one root element with a child per monitor, named after the
 * monitor key and holding one Tag element per tag name. Reading walks the same shape into a new
 * dictionary. The file path is fixed once in the constructor from a string-table format.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Serialization;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces.TagMonitor;

namespace Peldevio.ApplicationFramework.Controls.TagMonitor
{
	public class TagMonitorDataFileHelper : ITagMonitorDataFileHelper
	{
		private const string TagMonitorsDataFileName = "tagmonitorsdata.xml";
		private readonly string _fullTagMonitorsDataFileName;
		private readonly IRunTimeXmlSerializationWrapper _runTimeXmlSerializationWrapper;
		
		private const string HeaderNodeName = "TagMonitors";
		private const string TagNode = "Tag";

		public TagMonitorDataFileHelper()
			: this(ServiceContainerCF.GetService<IRunTimeXmlSerializerFactory>())
		{
		}

		public TagMonitorDataFileHelper(IRunTimeXmlSerializerFactory runTimeXmlSerializerFactory)
		{
			_runTimeXmlSerializationWrapper = runTimeXmlSerializerFactory.GetSerializer();
			_fullTagMonitorsDataFileName =
				string.Format(GlobalStringTable.GetString("IDS_FILEPATH"), PeldevioApplication.StartupPath, TagMonitorsDataFileName);
		}

		public void WriteTagMonitorTagsToFile(IDictionary<string, IList<string>> tagMonitorsTagLists)
		{
			var rootNode = new XElement(HeaderNodeName);
			var document = new XDocument(rootNode);

			foreach (var tagMonitorNameListKeyValue in tagMonitorsTagLists)
			{
				// The monitor key becomes the element name, so a key that is not a valid XML name
				// makes XElement throw.
				var xElement = new XElement(tagMonitorNameListKeyValue.Key);

				foreach (var tagName in tagMonitorNameListKeyValue.Value)
				{
					xElement.Add(new XElement(TagNode, tagName));
				}

				rootNode.Add(xElement);
			}

			_runTimeXmlSerializationWrapper.Serialize(document, _fullTagMonitorsDataFileName);
		}

		public IDictionary<string, IList<string>> ReadTagMonitorTagsFromFile()
		{
			// With no file yet, callers get an empty map instead of an error.
			if (!File.Exists(_fullTagMonitorsDataFileName))
				return new Dictionary<string, IList<string>>(); 
			
			var document = _runTimeXmlSerializationWrapper.Deserialize(_fullTagMonitorsDataFileName);

			var tagMonitorFileContent = new Dictionary<string, IList<string>>();

			foreach (var xTagMonitor in document.Elements(HeaderNodeName).Elements())
			{
				if (xTagMonitor == null) continue;

				var tagMonitorName = xTagMonitor.Name.ToString();
				var tagList = ObtainTagList(xTagMonitor);
				// Two monitor elements with the same name make Add throw.
				tagMonitorFileContent.Add(tagMonitorName, tagList);
			}

			return tagMonitorFileContent;
		}

		private IList<string> ObtainTagList(XElement tagMonitor)
		{
			var tagList = new List<string>();
			// Only direct Tag children count; other child elements are skipped.
			foreach (var xTag in tagMonitor.Elements(TagNode))
			{
				if (xTag == null) continue;

				tagList.Add(xTag.Value);
			}

			return tagList;
		}
	}
}
