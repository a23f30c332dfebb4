using System;

using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.TextID
{
	public class TextIDResourceItem : ResourceItem, Interfaces.ITextIDResourceItem, Interfaces.IPeldevioNotifyPropertyChanging
	{
		private uint m_ID;

		private string m_Key;

		#region Constructors

		public TextIDResourceItem()
		{
		}

		public TextIDResourceItem(uint textID, string referenceText)
		{
			TextID = textID;
			ReferenceValue = referenceText;
		}

		#endregion

		#region ITextIDResourceItem Members

		public virtual uint TextID
		{
			get { return m_ID; }
			set
			{
				if (m_ID == value && 
					Key == value.ToString())
					return;

				var eventArgs = new Interfaces.Events.PropertyChangingEventArgs(
					"TextID", m_ID, value);

				OnPropertyChanging(eventArgs);

				if (!eventArgs.Cancel)
				{
					m_ID = value;
					if (Key != value.ToString())
						Key = value.ToString();
					FirePropertyChanged("TextID");
				}
				else
				{
					throw new ArgumentException(TextsCF.InvalidTextIDMustBeAUniqueInteger, "TextID");
				}
			}
		}

		protected override string Key
		{
			get { return m_Key; }
			set
			{
				if (m_Key == value)
					return;

				try
				{
					m_Key = value;
					TextID = uint.Parse(value);
				}
				catch (FormatException)
				{
				}
			}
		}

		protected virtual event EventHandler<Interfaces.Events.PropertyChangingEventArgs> PropertyChanging;

		// Important: Do not make this method virtual sincs has side effect side
		private void OnPropertyChanging(Interfaces.Events.PropertyChangingEventArgs e)
		{
			if (PropertyChanging == null)
				return;

			PropertyChanging(this, e);
		}

		#endregion

		#region Explicit Interface Implementation

		uint Interfaces.ITextIDResourceItem.TextID
		{
			get { return TextID; }
			set { TextID = value; }
		}

		event EventHandler<Interfaces.Events.PropertyChangingEventArgs> Interfaces.IPeldevioNotifyPropertyChanging.PropertyChanging
		{
			add { PropertyChanging += value; }
			remove { PropertyChanging -= value; }
		}

		#endregion

		// The attributes the project merge reads a text item by: its id is the TextID property (as
		// the text id validator names it); no code shows the other two, so they stand as their own names.
		public const string IdPropertyName = TextIDValidator.TextIdPropertyName;
		public const string LanguageCultureNamePropertyName = nameof(LanguageCultureNamePropertyName);
		public const string DescriptionPropertyName = nameof(DescriptionPropertyName);
	}
}
