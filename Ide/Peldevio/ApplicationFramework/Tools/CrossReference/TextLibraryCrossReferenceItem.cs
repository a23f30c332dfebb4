using System.Xml.Serialization;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Utilities;

namespace Peldevio.ApplicationFramework.Tools.CrossReference
{
	/// <summary>
	/// Cross reference for objects with dynamic or localized string item properties
	/// </summary>
	[XmlTypeAttribute("TextLibraryItem")]
    public class TextLibraryCrossReferenceItem : CrossReferenceItem, ITextLibraryCrossReferenceItem
	{
		/// <summary>
		/// Serialization
		/// </summary>
		public TextLibraryCrossReferenceItem()
		{}

		/// <summary>
		/// constructor
		/// <see cref="Peldevio.ApplicationFramework.Interfaces.ITextLibraryCrossReferenceItem"/>
		/// <see cref="Peldevio.ApplicationFramework.Common.CrossReference.CrossReferenceItem"/>
		/// </summary>
		/// <remarks>
		/// The main usage of the item with this constructor will be when refering from a DataItem, but may be
		/// used for refering from other elements also.
		/// </remarks>
		public TextLibraryCrossReferenceItem(string targetFullName, string targetPropertyName, string sourceFullName)
			: base(targetFullName, targetPropertyName, sourceFullName)
		{
		}

		/// <summary>
		/// handles the text library text item removal from the layout
		/// </summary>
		/// <returns>true, if the referencing object should remove the item from the references</returns>
		public bool RemoveReference(object targetObject)
		{
			var textLibraryItem = targetObject as IDynamicStringItem;

			if(textLibraryItem != null)
			{
				// Clearing the group name detaches the string from the text library. Returning
				// false tells the caller to keep the reference.
				textLibraryItem.TextLibraryGroupName = null;
				return true;
			}
			return false;
		}
	}
}
