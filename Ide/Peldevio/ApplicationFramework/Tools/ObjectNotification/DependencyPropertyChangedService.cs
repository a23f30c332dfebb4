/*
 * Watches value changes of writable, serializable dependency properties on registered objects and
 * re-raises them through a single PropertyChanged event. Registration walks an object's property
 * descriptors and keeps each dependency property that is not filtered out. For each one it uses
 * reflection to append PropertyHasChanged to the private change callback of that property's
 * metadata. Because metadata is shared, a hook placed for one object also reports changes on other
 * objects that use the same metadata, and a set of hooked metadata keeps each one from being
 * hooked twice. A change is dropped if it comes from an object outside the application dispatcher,
 * or if it is a brush change the comparison finds equal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls.Commands;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Event;

namespace Peldevio.ApplicationFramework.Tools.ObjectNotification
{
	public class DependencyPropertyChangedService : IDependencyPropertyChangedService
	{
		/// <summary>
		/// Name of the private PropertyMetadata field that holds the change callback; read and
		/// written by reflection in HookInternalPropertyChangedEventHandler.
		/// </summary>
		private const string PropertyChangedCallbackFieldName = "_propertyChangedCallback";
		private readonly HashSet<DependencyProperty> _ignoredProperties;
		private DependencyPropertyChangedEventHandler _propertyChanged;
		/// <summary>
		/// Metadata instances already hooked; without this guard PropertyHasChanged would be
		/// appended again on each registration and PropertyChanged would fire several times for one
		/// change.
		/// </summary>
		private readonly HashSet<PropertyMetadata> _propertyMetadatasWithEventHandler;

		public DependencyPropertyChangedService()
		{
			_propertyMetadatasWithEventHandler = new HashSet<PropertyMetadata>();
			_ignoredProperties = new HashSet<DependencyProperty>();
			this.IgnoreProperties();
		}

		/// <summary>
		/// Changes to these properties are never forwarded, because RegisterObject skips them
		/// before hooking.
		/// </summary>
		private void IgnoreProperties()
		{
			_ignoredProperties.Add(InputMethod.InputScopeProperty);
			_ignoredProperties.Add(InputMethod.PreferredImeStateProperty);
			_ignoredProperties.Add(TextOptions.TextFormattingModeProperty);
			_ignoredProperties.Add(ActiproSoftware.Windows.Controls.Docking.TabbedMdiHost.HasTabCloseButtonsProperty);
			_ignoredProperties.Add(InputMethod.PreferredImeSentenceModeProperty);
			_ignoredProperties.Add(TextOptions.TextRenderingModeProperty);
			_ignoredProperties.Add(InputMethod.IsInputMethodSuspendedProperty);
			_ignoredProperties.Add(InputMethod.PreferredImeConversionModeProperty);
			_ignoredProperties.Add(InputMethod.IsInputMethodEnabledProperty);
			_ignoredProperties.Add(UIElement.SnapsToDevicePixelsProperty);
		}

		protected virtual void RegisterObject(DependencyObject dependencyObject)
		{
			// PropertyFacade supplies the descriptors; each one that maps to a writable,
			// non-hidden dependency property gets its metadata hooked.
			foreach (PropertyDescriptor propertyDescriptor in PropertyFacade.GetPropertyDescriptors(dependencyObject))
			{
				var dependencyProperty = this.GetDependencyProperty(dependencyObject.GetType(), propertyDescriptor);
				if (dependencyProperty == null || _ignoredProperties.Contains(dependencyProperty))
				{
					continue;
				}

				// Metadata is looked up for the object's own type, so a subclass that overrides
				// metadata gets its own hook.
				var metadata = dependencyProperty.GetMetadata(dependencyObject);
				if (_propertyMetadatasWithEventHandler.Contains(metadata))
				{
					continue;
				}

				_propertyMetadatasWithEventHandler.Add(metadata);

				this.HookInternalPropertyChangedEventHandler(metadata);
			}
		}

		private DependencyProperty GetDependencyProperty(Type type, PropertyDescriptor propertyDescriptor)
		{
			var dependencyPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(propertyDescriptor);
			if (dependencyPropertyDescriptor == null)
			{
				return null;
			}

			// Read-only and designer-hidden properties yield null, so RegisterObject skips them.
			if (dependencyPropertyDescriptor.IsReadOnly || dependencyPropertyDescriptor.SerializationVisibility == DesignerSerializationVisibility.Hidden)
			{
				return null;
			}

			return dependencyPropertyDescriptor.DependencyProperty;
		}

		private void HookInternalPropertyChangedEventHandler(PropertyMetadata propertyMetadata)
		{
			var propertyChangedCallbackField = typeof(PropertyMetadata).GetField(PropertyChangedCallbackFieldName, BindingFlags.NonPublic | BindingFlags.Instance);
			// If the field is not found, the metadata stays unhooked with no error, although
			// RegisterObject has already recorded it as hooked.
			if (propertyChangedCallbackField == null)
			{
				return;
			}

			var propertyChangedCallback = propertyChangedCallbackField.GetValue(propertyMetadata) as PropertyChangedCallback;
			// Delegate combination keeps any existing callback running first; when the field held
			// null, the result is just PropertyHasChanged.
			propertyChangedCallback += this.PropertyHasChanged;
			propertyChangedCallbackField.SetValue(propertyMetadata, propertyChangedCallback);
		}

		event DependencyPropertyChangedEventHandler IDependencyPropertyChangedService.PropertyChanged
		{
			add
			{
				_propertyChanged += value;
			}
			remove
			{
				_propertyChanged -= value;
			}
		}

		void IDependencyPropertyChangedService.RegisterObject(DependencyObject dependencyObject)
		{
			this.RegisterObject(dependencyObject);
		}

		[System.Diagnostics.DebuggerStepThrough]
		private void PropertyHasChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
		{
			// Only objects on the application's dispatcher are reported; when Application.Current
			// is null the comparison is false and every change is dropped.
			if (!d.Dispatcher.Equals(Application.Current?.Dispatcher))
			{
				return;
			}

			// Changes the comparison finds equal are dropped, so listeners are not notified of
			// them.
			if (this.AreValuesEqual(args.NewValue, args.OldValue, args.Property))
			{
				return;
			}

			this.FirePropertyChanged(d, args);
		}

		[System.Diagnostics.DebuggerStepThrough]
		protected virtual void FirePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
		{
			_propertyChanged?.Invoke(dependencyObject, args);
		}

		[System.Diagnostics.DebuggerStepThrough]
		private bool AreValuesEqual(object oldValue, object newValue, DependencyProperty property)
		{
			// Only brush-typed properties get a value comparison; for any other type this returns
			// false and the change is always forwarded.
			if (typeof(Brush).IsAssignableFrom(property.PropertyType))
			{
				return this.Compare(oldValue as Brush, newValue as Brush);
			}

			return false;
		}

		private bool Compare(Brush oldBrush, Brush newBrush)
		{
			return oldBrush.AreEqual(newBrush);
		}
	}
}
