using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;
using System;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
	/// <summary>
	/// An XMAL converter/upgrader for Configuration Software messages.
	/// </summary>
	[XmlConverterVersion("1.20.324")]
	class XmlMessageLibraryConverter : XmlConverter
	{
		#region Constants

		/// <summary>
		/// Class Name of Configuration Software messages as entered into Designer Mode XMAL
		/// </summary>
		private const string XmlDesignerClassName = "Peldevio.ApplicationFramework.Common.MessageLibrary.MessageLibrary";

		/// <summary>
		/// Namespace of Configuration Software messages.
		/// </summary>
		public const string MessageLibraryNamespace = "Peldevio.ApplicationFramework.Common.MessageLibrary";

		/// <summary>
		/// Object element name.
		/// </summary>
		public const string ObjectElementName = "Object";

		/// <summary>
		/// Collection of messages element name.
		/// </summary>
		public const string MessagesElementName = "Messages";

		/// <summary>
		/// StartValue Attribute Name
		/// </summary>
		public const string StartValueAttribute = "StartValue";

		/// <summary>
		/// EndValue Attribute Name
		/// </summary>
		public const string EndValueAttribute = "EndValue";

		/// <summary>
		/// Constant for the name of the GroupName attribute.
		/// </summary>
		public const string GroupNameAttribute = "GroupName";

		/// <summary>
		/// Constant for the name of the DisplayName Attribute.
		/// </summary>
		public const string DisplayNameAttribute = "DisplayName";

		/// <summary>
		/// Name xml element constant.
		/// </summary>
		public const string NameAttribute = "Name";

		/// <summary>
		/// XML Element representing a message in configuration software.
		/// </summary>
		public const string MessageItemElement = "MessageItem";
		#endregion



		/// <summary>
		/// Converts XMAL contained within the XDocument.
		/// </summary>
		/// <param name="change">Version change document object.</param>
		/// <param name="document">XAML document to process.</param>
		/// <returns>Returns a bool indicating whether changes were made.</returns>
		protected override bool ConvertDesigner(string change, XDocument document)
		{
			// First, identify Configuration Messages as old version
			XElement designerObject = document.Root.Element(ObjectElementName);
			// Only documents whose root holds an Object child are considered; any other layout is
			// left unchanged.
			if (null == designerObject)
			{
				return false;
			}

			XAttribute typeAttribute = designerObject.Attribute(XmlConverterManager.TypeAttributeName);
			if (typeAttribute == null)
			{
				return false;
			}

			// A substring test, so a type value that merely contains the class name, with an
			// assembly suffix for instance, still matches.
			if (!typeAttribute.Value.Contains(XmlDesignerClassName))
			{
				return false;
			}

			return ConvertConfigurationMessageInstanceNames(document);
		}

		/// <summary>
		/// Converts XMAL instances of configuration messages contained within the XDocument
		/// to new format where messages are serializable objects and not 64 Integer Enums
		/// </summary>
		/// <param name="document">XMAL document to process.</param>
		/// <returns>Returns a bool indicating whether changes were made.</returns>
		private bool ConvertConfigurationMessageInstanceNames(XDocument document)
		{
			// Every Messages element anywhere in the document is processed, not only the one under
			// the designer object.
			var messageElements = (from message in document.Descendants(MessagesElementName)
								   select message).ToList();
			if (messageElements.Count == 0)
				return false;

			bool hasChanged = false;

			foreach (XElement messageElement in messageElements)
			{
				// Descendants also picks up nested MessageItem elements, and the counters restart
				// at 0 for each Messages element.
				var items = (from item in messageElement.Descendants(MessageItemElement)
							 select item).ToList();
				int startvalue = 0;
				int i = 0;

				// Null if the parent has no Name attribute; items then get no group name added.
				string messageGroupName = (string)messageElement.Parent.Attribute("Name");

				foreach (XElement item in items)
				{
					//Is there a groupname attribute
					XAttribute attrGroupName = item.Attribute(GroupNameAttribute);
					// An existing group name is kept; only missing ones take the parent's Name.
					if (attrGroupName == null && messageGroupName != null)
					{
						// If there is not a group name attribute ....
						// add it for later use ....

						attrGroupName = new XAttribute(GroupNameAttribute, messageGroupName);
						item.Add(attrGroupName);
					}


					XAttribute attrName = item.Attribute(NameAttribute);
					// Existing names are always overwritten, so names follow document order: the
					// third item becomes AlertMessageName2.
					string newName = "AlertMessageName" + Convert.ToString(i++);

					// If there is not a name attribute create one and ...
					if (attrName == null)
					{
						// Create a new Name attribute
						attrName = new XAttribute(NameAttribute, newName);
						// Add it to the item
						item.Add(attrName);
					}
					else
					{
						// Any name already stored is replaced, so references elsewhere to the old
						// name are not updated here.
						attrName.Value = newName;
					}

					// Is there a StartValue attribute
					XAttribute attrStartValue = item.Attribute(StartValueAttribute);
					// If there is not a start value attribute create one and ...
					if (attrStartValue == null)
					{
						// Create one and ...
						attrStartValue = new XAttribute(StartValueAttribute, Convert.ToString(startvalue));
						// Add it to the element.
						item.Add(attrStartValue);
					}

					// Is there a EndValue attribute
					XAttribute attrEndValue = item.Attribute(EndValueAttribute);
					// If there is not an end value attribute create one and ...
					if (attrEndValue == null)
					{
						// Create one and ...
						attrEndValue = new XAttribute(EndValueAttribute, Convert.ToString(startvalue));
						// Add it to the element.
						item.Add(attrEndValue);
					}


					//All messages are uniquely numbered
					startvalue += 1;
					// Set on every item, so any library with at least one MessageItem reports a
					// change even when only its names were rewritten to the same values.
					hasChanged = true;
				} // end loop on item's within a group
			} // end loop on messages group elements

			return hasChanged;
		}
	}
}
