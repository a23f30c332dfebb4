/*
 * Exposes each entry of an IResourceItem's LanguageValues as a property named by its key, so a
 * property grid or binding can read and write one entry through this descriptor. GetValue looks up
 * the descriptor's Name and SetValue passes the value to the item's SetValue. Reset and
 * serialization are switched off.
 */
using System;
using System.ComponentModel;

using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
	public class ResourceItemPropertyDescriptor<TComponent> : PropertyDescriptor
	{
		public ResourceItemPropertyDescriptor(string name) : base(name, null) { }

		public override bool CanResetValue(object component)
		{
			return false;
		}

		public override Type ComponentType
		{
			get { return typeof(TComponent); }
		}

		public override object GetValue(object component)
		{
			if (!(component is IResourceItem resourceItem))
				return null;

			// A missing key is not an error. The property reads as null, which is the same result
			// as a component that is not an IResourceItem.
			if (resourceItem.LanguageValues.TryGetValue(Name, out var value))
				return value;

			return null;
		}

		public override bool IsReadOnly
		{
			get { return false; }
		}

		public override Type PropertyType
		{
			get { return typeof(object); }
		}

		public override void ResetValue(object component)
		{
		}

		public override void SetValue(object component, object value)
		{
			// IsReadOnly returns false here, so this guard only takes effect in a subclass that
			// overrides it.
			if (IsReadOnly)
				return;

			var resourceItem = component as IResourceItem;
			if(resourceItem == null)
				return;

			resourceItem.SetValue(Name, value);
		}

		public override bool ShouldSerializeValue(object component)
		{
			return false;
		}
	}
}
