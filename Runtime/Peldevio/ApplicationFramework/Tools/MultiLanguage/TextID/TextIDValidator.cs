/*
 * Validates property changes on text ID resource items. Only a change to the TextID property is
 * checked, and it passes only when no item in the given list already holds the new ID. Any other
 * property name is accepted without looking at the list.
 */
using System.Collections.Generic;
using System.Linq;

using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.TextID
{
	public class TextIDValidator : PropertyValidator<Interfaces.ITextIDResourceItem>
	{
		#region Constants

		internal const string TextIdPropertyName = "TextID";

		#endregion

		#region Protected Methods

		protected bool IsUniqueID(uint newValue, IList<Interfaces.ITextIDResourceItem> items)
		{
			// An empty list has no clashes, so any ID is unique against it.
			return items.Any(item => item.TextID == newValue) == false;
		}

		#endregion

		#region Overridden Methods

		protected override bool IsValid(Interfaces.ITextIDResourceItem sender, string propertyName, object propertyValue, IList<Interfaces.ITextIDResourceItem> items)
		{
			// We only care for TexID property
			if (propertyName != TextIdPropertyName)
				return true;

			// propertyValue is unboxed straight to uint, so it must hold a boxed uint or the cast
			// throws.
			return IsUniqueID((uint) propertyValue, items);
		}

		#endregion
	}
}
