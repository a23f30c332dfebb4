/*
 * Exposes a TextBox's WPF validation error state as a bindable HasError property that binds
 * two-way by default. When coercion runs while HasError is data-bound, it attaches a value-changed
 * listener to Validation.HasError once and stores the descriptor in a second dependency property.
 * The listener then copies the validation state into HasError. When coercion finds no binding, it
 * detaches the listener and clears the descriptor.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace TransferGUI.Controls
{
	public class ValidationTextBox : TextBox
	{
		private static readonly DependencyProperty HasErrorProperty = DependencyProperty.Register("HasError", typeof(bool), typeof(ValidationTextBox), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (PropertyChangedCallback)null, new CoerceValueCallback(CoerceHasError)));

		/// <summary>
		/// Holds the per-instance descriptor because the callbacks are static; a non-null value
		/// marks the listener as attached.
		/// </summary>
		private static readonly DependencyProperty HasErrorDescriptorProperty = DependencyProperty.Register("HasErrorDescriptor", typeof(DependencyPropertyDescriptor), typeof(ValidationTextBox));
		public bool HasError
		{
			get { return (bool)GetValue(HasErrorProperty); }
			set { SetValue(HasErrorProperty, value); }
		}
		private static object CoerceHasError(DependencyObject target, object baseValue)
		{
			bool result = (bool)baseValue;
			if (BindingOperations.IsDataBound(target, HasErrorProperty))
			{
				if (GetHasErrorDescriptor(target) == null)
				{
					DependencyPropertyDescriptor descriptor = DependencyPropertyDescriptor.FromProperty(Validation.HasErrorProperty, target.GetType());
					descriptor.AddValueChanged(target, new EventHandler(OnHasErrorChanged));
					SetHasErrorDescriptor(target, descriptor);
					// On first attach the coerced value is the current validation state, not the
					// incoming base value.
					result = Validation.GetHasError(target);
				}
			}
			else
			{
				if (GetHasErrorDescriptor(target) != null)
				{
					GetHasErrorDescriptor(target).RemoveValueChanged(target, new EventHandler(OnHasErrorChanged));
					SetHasErrorDescriptor(target, (DependencyPropertyDescriptor)null);
				}
			}
			return result;
		}

		private static DependencyPropertyDescriptor GetHasErrorDescriptor(DependencyObject target)
		{
			return target.GetValue(HasErrorDescriptorProperty) as DependencyPropertyDescriptor;
		}
		private static void OnHasErrorChanged(object sender, EventArgs e)
		{
			DependencyObject d = sender as DependencyObject;
			if (d != null)
			{
				// Coercion runs again here but the descriptor already exists, so the copied value
				// passes through to the two-way binding.
				d.SetValue(HasErrorProperty, d.GetValue(Validation.HasErrorProperty));
			}
		}

		private static void SetHasErrorDescriptor(DependencyObject target, DependencyPropertyDescriptor descriptor)
		{
			target.SetValue(HasErrorDescriptorProperty, descriptor);
		}
	}
}
