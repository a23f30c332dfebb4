/*
 * Picks a property binder from the object's runtime type: Windows Forms bindable components get a
 * component binder, WPF dependency objects get one built on the shared data item proxy instance,
 * and anything else gets null. A selection supports data binding only when a binder exists, the
 * binder reports binding capability, the selection has a default property and it lacks
 * NoDefaultDataItemAttribute.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
	/// <summary>
	/// See <see cref="IPropertyBinderFactory"/>.
	/// </summary>
	public class PropertyBinderFactory : IPropertyBinderFactory
	{
		/// <summary>
		/// See <see cref="IPropertyBinderFactory"/>.
		/// </summary>
		public IPropertyBinder GetPropertyBinder(object bindable)
		{
			// Checked before DependencyObject, so an object that is both gets the component
			// binder.
			if (bindable is IBindableComponent)
			{
				return new ComponentPropertyBinder();
			}

			if (bindable is DependencyObject)
			{
				return new DependencyObjectPropertyBinder(DataItemProxyFactory.Instance);
			}

			return null;
		}

		/// <summary>
		/// See <see cref="IPropertyBinderFactory"/>.
		/// </summary>
		public bool IsDataBindingSupported(object selection)
		{
			var propertyBinder = this.GetPropertyBinder(selection);
			if (propertyBinder == null)
			{
				return false;
			}

			if (!propertyBinder.HasBindingCapability(selection))
			{
				return false;
			}

			if (!selection.HasDefaultProperty())
			{
				return false;
			}

			if (PropertyBinderFactory.HasNoDefaultDataItemAttribute(selection))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// See <see cref="IPropertyBinderFactory"/>.
		/// </summary>
		public bool IsDataBindingSupported(ICollection selection)
		{
			// An empty collection yields true; the loop stops at the first element that fails.
			foreach (var selectable in selection)
			{
				if (!this.IsDataBindingSupported(selectable))
				{
					return false;
				}
			}

			return true;
		}

		private static bool HasNoDefaultDataItemAttribute(object o)
		{
			// The is-test yields false when the lookup returns no such attribute, so only a found
			// attribute makes this true.
			return TypeDescriptor.GetAttributes(o)[typeof(NoDefaultDataItemAttribute)] 
				is NoDefaultDataItemAttribute;
		}
	}
}
