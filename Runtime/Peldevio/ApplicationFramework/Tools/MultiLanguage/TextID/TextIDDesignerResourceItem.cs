/*
 * Designer-side resource item keyed by a numeric text ID. Its current and default texts are looked
 * up through MultiLanguageService on every read and are never stored in the item. The copying
 * constructor takes the designer, object and property names and the active flag from another item,
 * and stores the ID as ReferenceValue. DisplayText joins the ID and the current text, and Clone
 * copies TextID onto the base copy.
 */
using Peldevio.ApplicationFramework.Attributes;
using Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.TextID
{
	public class TextIDDesignerResourceItem : DesignerResourceItem, Interfaces.ITextIDDesignerResourceItem
	{
		#region Private Constants

		private const string DisplayTextSeparator = " - ";

		#endregion

		#region Private Fields

		private uint m_ID;

		#endregion

		#region Constructors

		public TextIDDesignerResourceItem()
		{
		}

		public TextIDDesignerResourceItem(uint textID, Interfaces.IDesignerResourceItem designerResourceItem)
		{
			Assert.IsNotNull(designerResourceItem, nameof(designerResourceItem));

			TextID = textID;
			DesignerName = designerResourceItem.DesignerName;
			ObjectName = designerResourceItem.ObjectName;
			PropertyName = designerResourceItem.PropertyName;
			IsActive = designerResourceItem.IsActive;
			// The reference value is the numeric ID, not a text.
			ReferenceValue = textID;
		}

		#endregion

		#region ITextIDResourceItem Members

		[SupportMultiEdit(false)]
		public virtual uint TextID
		{
			get { return m_ID; }
			set { m_ID = value; }
		}

		public override object CurrentValue
		{
			get
			{
				return MultiLanguageService.GetCurrentValueFromTextID(TextID);
			}
			set
			{
				// == on two object operands compares references, so an equal string held in a
				// different instance still falls through to the emptiness check. The setter never
				// stores the value; at most it raises a change notification.
				if (MultiLanguageService.GetCurrentValueFromTextID(TextID) == value)
					return;

				// Both sides are cast to string, so a non-string value throws
				// InvalidCastException. When the old and new values are both null or empty, no
				// notification is raised.
				if (string.IsNullOrEmpty((string) MultiLanguageService.GetCurrentValueFromTextID(TextID)) == false
					|| string.IsNullOrEmpty((string) value) == false)
					UpdateCurrentValue();
				else
					return;
			}
		}
			
		public void UpdateCurrentValue()
		{
			FirePropertyChanged(nameof(CurrentValue));
		}

		protected virtual object DefaultText => MultiLanguageService.GetReferenceValueFromTextID(TextID);

		#endregion

		#region Overridden Properties

		protected override string DisplayText
		{
			// For example, ID 42 with current text Hello displays as "42 - Hello".
			get { return string.Format(@"{0}{1}{2}", TextID, DisplayTextSeparator, CurrentValue); }
		}

		#endregion

		#region Overridden Methods

		protected override DesignerResourceItem CreateInstance()
		{
			return new TextIDDesignerResourceItem();
		}

		protected override object Clone()
		{
			var color = base.Clone() as TextIDDesignerResourceItem;

			color.TextID = TextID;

			return color;
		}

		#endregion

		#region Explicit Interface Implementation

		uint Interfaces.ITextIDDesignerResourceItem.TextID
		{
			get { return TextID; }
			set { TextID = value; }
		}

		object Interfaces.ITextIDDesignerResourceItem.DefaultText
		{
			get { return DefaultText; }
		}

		#endregion
	}
}
