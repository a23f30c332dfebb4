/*
 * A resource item whose key joins three parts, designer, object and property name, with dots.
 * Setting any one part raises a change notification for it and rebuilds the key from all three.
 * Setting Key works the other way: it splits the value and writes the part fields directly. The
 * explicit interface members forward to the virtual properties, and Clone builds a copy on an
 * instance from CreateInstance.
 */
namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
	using System;
	using System.Collections.Generic;
	using Core.Component.Api.ComponentModel;
	using Peldevio.ApplicationFramework.Attributes;
	using Peldevio.ApplicationFramework.Common.MultiLanguage;
	using Peldevio.ApplicationFramework.Interfaces;
	using Peldevio.ApplicationFramework.Resources.Texts;

	public class DesignerResourceItem : ResourceItem, IDesignerResourceItem, ICloneable
	{
		private const string KeyFormat = "{0}.{1}.{2}";

		private string m_DesignerName;
		private string m_ObjectName;
		private string m_PropertyName;
		private string m_Key;
		private bool m_IsActive;

		public DesignerResourceItem()
		{
		}

		public DesignerResourceItem(string key)
			: base(key)
		{
		}

		[PeldevioDisplayName("Property_DesignerName")]
		[SupportMultiEdit(false)]
		public virtual string DesignerName
		{
			get { return m_DesignerName; }
			// A null part is formatted as empty, so setting only DesignerName to "Form1" gives the
			// key "Form1..".
			set
			{
				SetAndFirePropertyChanged("DesignerName", ref m_DesignerName, value);
				UpdateKey();
			}
		}

		[PeldevioDisplayName("Property_ObjectName")]
		[SupportMultiEdit(false)]
		public virtual string ObjectName
		{
			get { return m_ObjectName; }
			set
			{
				SetAndFirePropertyChanged("ObjectName", ref m_ObjectName, value);
				UpdateKey();
			}
		}

		[PeldevioDisplayName("Property_PropertyName")]
		[SupportMultiEdit(false)]
		public virtual string PropertyName
		{
			get { return m_PropertyName; }
			set
			{
				SetAndFirePropertyChanged("PropertyName", ref m_PropertyName, value);
				UpdateKey();
			}
		}

		[PeldevioBrowsable(false)]
		public virtual bool IsActive
		{
			get { return m_IsActive; }
			// Change notification is raised only when the value actually differs.
			set
			{
				if (m_IsActive == value)
				{
					return;
				}

				m_IsActive = value;
				FirePropertyChanged("IsActive");
			}
		}

		[SupportMultiEdit(false)]
		protected override string Key
		{
			get { return m_Key; }
			set
			{
				// This check runs before splitting, so a null value raises this ArgumentException
				// instead of a NullReferenceException.
				if (string.IsNullOrEmpty(value))
				{
					throw new ArgumentException(TextsCF.InvalidKeyException.GetTranslation());
				}

				// Only the first three segments are used, but the whole value is kept as the key.
				// For example, "Form1.button1.Text.X" sets the parts to Form1, button1 and Text,
				// while m_Key stays "Form1.button1.Text.X".
				var text = value.Split('.');

				if (text.Length < 3)
				{
					throw new ArgumentException("Invalid key. Key should be in {DesignerName}.{ObjectName}.{PropertyName} format.");
				}

				// The part fields are assigned directly, so the part setters, their notifications
				// and UpdateKey do not run here.
				m_Key = value;
				m_DesignerName = text[0];
				FirePropertyChanged("DisplayText");
				m_ObjectName = text[1];
				FirePropertyChanged("FullName");
				m_PropertyName = text[2];
				FirePropertyChanged("Key");
			}
		}

		protected virtual string FullName
		{
			// Joins only the first two parts, for example "Form1.button1".
			get { return string.Format("{0}.{1}", DesignerName, ObjectName); }
		}

		protected virtual string DisplayText
		{
			// Empty when there is no current value, otherwise the value's ToString.
			get { return CurrentValue == null ? string.Empty : CurrentValue.ToString(); }
		}

		private void UpdateKey()
		{
			m_Key = string.Format("{0}.{1}.{2}", DesignerName, ObjectName, PropertyName);
		}


		#region IDesignerResourceItem Implementations

		string IDesignerResourceItem.DesignerName
		{
			get { return DesignerName; }
			set { DesignerName = value; }
		}

		string IDesignerResourceItem.ObjectName
		{
			get { return ObjectName; }
			set { ObjectName = value; }
		}

		string IDesignerResourceItem.PropertyName
		{
			get { return PropertyName; }
			set { PropertyName = value; }
		}

		string IDesignerResourceItem.FullName
		{
			get { return FullName; }
		}

		bool IDesignerResourceItem.IsActive
		{
			get { return IsActive; }
			set { IsActive = value; }
		}

		string IDesignerResourceItem.DisplayText
		{
			get { return DisplayText; }
		}

		#endregion IDesignerResourceItem Implementations


		#region CloneagobleObject

		protected virtual DesignerResourceItem CreateInstance()
		{
			return new DesignerResourceItem();
		}

		protected virtual object Clone()
		{
			// Key is assigned first, which throws unless the source key has at least three
			// segments. The part setters after it then rebuild the clone's key from the parts
			// alone.
			var designerResourceItem = CreateInstance();
			designerResourceItem.Key = Key;
			designerResourceItem.ObjectName = ObjectName;
			designerResourceItem.PropertyName = PropertyName;
			designerResourceItem.DesignerName = DesignerName;
			designerResourceItem.ReferenceValue = ReferenceValue;
			designerResourceItem.IsActive = IsActive;

			// The entries go into a new dictionary, so the clone does not share the source's
			// dictionary, but the values in it are the same objects.
			var dictionary = new Dictionary<string, object>();
			foreach (var item in LanguageValues)
			{
				dictionary.Add(item.Key, item.Value);
			}

			designerResourceItem.LanguageValues = dictionary;

			return designerResourceItem;
		}

		object ICloneable.Clone()
		{
			return Clone();
		}

		#endregion

		/// <summary>
		/// An indexed property's name is "Name[index]" (the binder's format): it ends with
		/// PropertyPostfix and its index starts after the last PropertyIndexPostfix.
		/// </summary>
		public const string PropertyPostfix = "]";

		/// <summary>
		/// For "Items[2]", the name ends with "]" and the last '[' is at index 5, so the index text
		/// is "2".
		/// </summary>
		public const char PropertyIndexPostfix = '[';

		public const char PropertyIndexUsePostfix = '[';
	}
}
