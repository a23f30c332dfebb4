/*
 * Binds WPF dependency properties to data items from an IDataItemProxyProvider, and lets callers
 * inspect, refresh and clear those bindings. A bind request turns the source name into a proxy and
 * clears any old binding. It then builds a two-way Binding whose path runs from the provider
 * through "Node.<FullName>" to "Value" or "RealtimeData", seeds its fallback from the property's
 * current value, and records the converter in the resources of the element or its parent
 * container. In design mode it then publishes an added event. Clearing does the reverse: it
 * removes the binding, can restore the fallback, drops the converter resource and publishes a
 * removal event. Which bindings count is decided by a lazily resolved binding service, and source
 * types come from a static provider list that all instances share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Core.Api.Utilities;
using Core.Controls.Api.Bindings;
using Core.Controls.Api.Bindings.DataSources;
using Core.Controls.Api.Bindings.PropertyBinders;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common.Bindings;
using Peldevio.ApplicationFramework.Common.Converters;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Bindings;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
	/// <summary>
	/// Implements both binder interfaces explicitly, and each interface member forwards to a
	/// protected or private member, so subclasses change behaviour by overriding the virtual
	/// members.
	/// </summary>
	public class DependencyObjectPropertyBinder : IPropertyBinderWpf, IPropertyBinder
	{
		/// <summary>
		/// A binder that finds the event broker and the binding service in the service container
		/// when it first needs them.
		/// </summary>
		public DependencyObjectPropertyBinder(IDataItemProxyProvider dataItemProxyProvider)
			: this(Core.Api.Service.ServiceContainerCF.GetServiceLazy<IEventBrokerService>(), Core.Api.Service.ServiceContainerCF.GetServiceLazy<IBindingService>(), dataItemProxyProvider)
		{
		}

		/// <summary>
		/// Only the lazy wrappers are stored here; their Value is read later, on the first support
		/// check, description request or design-mode event, so the services need not be registered
		/// yet when the binder is built.
		/// </summary>
		protected DependencyObjectPropertyBinder(ILazy<IEventBrokerService> eventBrokerService, ILazy<IBindingService> bindingService, IDataItemProxyProvider dataItemProxyProvider)
		{
			Assert.IsNotNull(eventBrokerService);
			Assert.IsNotNull(dataItemProxyProvider);
			Assert.IsNotNull(bindingService);
			this.eventBrokerService = eventBrokerService;
			this.dataItemProxyProvider = dataItemProxyProvider;
			this.bindingService = bindingService;
		}

		private IDataItemProxyProvider DataItemProxyProvider
		{
			get
			{
				return this.dataItemProxyProvider;
			}
		}

		/// <summary>
		/// Array-typed properties bind to the data item's "RealtimeData" member and all others to
		/// "Value"; for example a double[] property on item "Area.Tank" gets the path
		/// "Node.Area.Tank.RealtimeData".
		/// </summary>
		protected virtual string GetDefaultDataItemPropertyName(DependencyProperty dependencyProperty)
		{
			return typeof(Array).IsAssignableFrom(dependencyProperty.PropertyType) ? "RealtimeData" : "Value";
		}

		/// <summary>
		/// Reverse lookup by reference equality: returns the key of the first resource entry
		/// holding this exact converter instance, or null if none does.
		/// </summary>
		public static object GetExistingResourceKey(FrameworkElement resourceContainer, IValueConverter converter)
		{
			return resourceContainer.Resources.Cast<DictionaryEntry>().Where((DictionaryEntry r) => r.Value == converter).Select((DictionaryEntry x) => x.Key).FirstOrDefault<object>();
		}

		/// <summary>
		/// A null object or a FrameworkElement gives "&lt;Property&gt;Converter", such as
		/// "TextConverter". Any other dependency object gets its type name as a prefix, so a
		/// non-visual "Marker" with property "Fill" gives "Marker.FillConverter". That keeps it
		/// apart from the keys of the container's own properties.
		/// </summary>
		public static string GetConverterKeyName(DependencyProperty dependencyProperty, DependencyObject dependencyObject = null)
		{
			if (dependencyObject == null)
			{
				return DependencyObjectPropertyBinder.GetConverterKeyName(dependencyProperty.Name);
			}
			if (dependencyObject is FrameworkElement)
			{
				return DependencyObjectPropertyBinder.GetConverterKeyName(dependencyProperty.Name);
			}
			return DependencyObjectPropertyBinder.GetConverterKeyName(string.Format("{0}.{1}", dependencyObject.GetType().Name, dependencyProperty.Name));
		}

		public static string GetConverterKeyName(string propertyName)
		{
			return string.Format("{0}Converter", propertyName);
		}

		/// <summary>
		/// Entry point for IPropertyBinderWpf.BindToDataItem. The success flag is dropped, so when
		/// the source has no proxy the property is simply left unbound after its old binding is
		/// cleared.
		/// </summary>
		protected virtual void BindToDataItem(DependencyObject dependencyObject, DependencyProperty dependencyProperty, string source, IValueConverter converter)
		{
			this.BindToDataItemInternal(dependencyObject, dependencyProperty, source, converter);
		}

		/// <summary>
		/// Name-based path used by IPropertyBinder.BindToDataItem and Rebind. It returns false when
		/// the property name does not resolve or the provider yields no proxy.
		/// </summary>
		private bool BindToDataItemInternal(DependencyObject dependencyObject, string source, string propertyName, IValueConverter converter)
		{
			IDataItemProxy dataItem = this.DataItemProxyProvider[source];
			// An empty property name means the object's default dependency property.
			if (string.IsNullOrEmpty(propertyName))
			{
				propertyName = dependencyObject.GetDefaultDependencyProperty().Name;
			}
			return this.BindToDataItemInternal(dependencyObject, propertyName, dataItem, converter);
		}

		private bool BindToDataItemInternal(DependencyObject dependencyObject, string propertyName, IDataItemProxy dataItem, IValueConverter converter)
		{
			DependencyProperty dependencyProperty = dependencyObject.GetDependencyProperty(propertyName);
			// An unknown property returns false before anything is cleared, unlike a null data
			// item, which clears the old binding first.
			if (dependencyProperty == null)
			{
				return false;
			}
			return this.BindToDataItemInternal(dependencyObject, dependencyProperty, dataItem, converter);
		}

		private void BindToDataItemInternal(DependencyObject dependencyObject, DependencyProperty dependencyProperty, string source, IValueConverter converter)
		{
			IDataItemProxy dataItemProxy = this.DataItemProxyProvider[source];
			this.BindToDataItemInternal(dependencyObject, dependencyProperty, dataItemProxy, converter);
		}

		private bool BindToDataItemInternal(DependencyObject dependencyObject, DependencyProperty dependencyProperty, IDataItemProxy dataItem, IValueConverter converter)
		{
			// The old binding goes first, without restoring its fallback; this also removes its
			// converter resource and publishes a removal event before the new binding is added.
			this.ClearBinding(dependencyObject, dependencyProperty);
			if (dataItem == null)
			{
				return false;
			}
			string dataItemPropertyName = this.GetDefaultDataItemPropertyName(dependencyProperty);
			// For example, FullName "Plant.Tank1.Level" on a double property gives
			// "Node.Plant.Tank1.Level.Value", resolved against the provider set as Source below.
			// TwoWay writes edits back, and ValidatesOnExceptions turns setter exceptions into
			// validation errors.
			Binding binding = new Binding(string.Format("Node.{0}.{1}", dataItem.FullName, dataItemPropertyName))
			{
				Mode = BindingMode.TwoWay,
				ValidatesOnExceptions = true
			};
			// The old binding is already cleared at this point, so the fallback comes from the
			// property's current value rather than from the previous binding's FallbackValue.
			object fallbackValue = this.GetFallbackValue(dependencyObject, dependencyProperty);
			// A null result leaves FallbackValue at the Binding default.
			if (fallbackValue != null)
			{
				binding.FallbackValue = fallbackValue;
			}
			binding.Source = this.DataItemProxyProvider;
			// With no explicit converter, only FrameworkElements get the shared variant converter;
			// non-visual objects are bound without one.
			if (converter == null)
			{
				DependencyObjectPropertyBinder.HandleVariants(dependencyObject, dependencyProperty, binding);
			}
			else
			{
				// The converter is stored as a resource before it is attached, so ClearBinding can
				// later find it by instance and remove it.
				DependencyObjectPropertyBinder.AddConverter(dependencyObject, dependencyProperty, converter);
				binding.Converter = converter;
			}
			BindingOperations.SetBinding(dependencyObject, dependencyProperty, binding);
			// FrameworkElements and non-visual objects publish different event types; both are
			// gated on design mode.
			if (dependencyObject is FrameworkElement)
			{
				this.FireBindingAdded(dependencyObject, dependencyProperty);
			}
			else
			{
				this.FireBindingAddedOnNonVisual(dependencyObject, dependencyProperty);
			}
			return true;
		}

		/// <summary>
		/// Prefers the FallbackValue of an existing supported binding and otherwise uses the
		/// property's current value. Null, UnsetValue, a VariantValue wrapping null and a Binding
		/// object all give null. A VariantValue is unwrapped to its Value, and whatever remains is
		/// converted to the property type, which may also give null.
		/// </summary>
		protected object GetFallbackValue(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
		{
			object fallbackValue = null;
			BindingExpression binding = this.GetBinding(dependencyObject, dependencyProperty);
			if (binding != null && binding.ParentBinding != null)
			{
				fallbackValue = binding.ParentBinding.FallbackValue;
			}
			else
			{
				fallbackValue = dependencyObject.GetValue(dependencyProperty);
			}
			if (fallbackValue == null)
			{
				return null;
			}
			if (fallbackValue == DependencyProperty.UnsetValue)
			{
				return null;
			}
			if (fallbackValue is VariantValue)
			{
				fallbackValue = ((VariantValue)fallbackValue).Value;
				if (fallbackValue == null)
				{
					return null;
				}
			}
			if (fallbackValue is Binding)
			{
				return null;
			}
			// The value is non-null here, which ValueConvert relies on when it calls GetType.
			fallbackValue = DependencyObjectPropertyBinder.ValueConvert(dependencyProperty, fallbackValue);
			return fallbackValue;
		}

		/// <summary>
		/// Returns the value unchanged when its type is assignable to the property type. Otherwise
		/// it asks the TypeConverter of the value's own type, not of the property type, so an int 5
		/// for a string property becomes "5". If no conversion exists, the result is null.
		/// </summary>
		private static object ValueConvert(DependencyProperty dependencyProperty, object value)
		{
			if (!dependencyProperty.PropertyType.IsAssignableFrom(value.GetType()))
			{
				TypeConverter converter = TypeDescriptor.GetConverter(value.GetType());
				if (converter != null && converter.CanConvertTo(dependencyProperty.PropertyType))
				{
					return converter.ConvertTo(value, dependencyProperty.PropertyType);
				}
				return null;
			}
			return value;
		}

		/// <summary>
		/// Non-visual objects are left without a converter because there is no resource dictionary
		/// of their own to hold it.
		/// </summary>
		private static void HandleVariants(DependencyObject dependencyObject, DependencyProperty dependencyProperty, Binding binding)
		{
			FrameworkElement frameworkElement = dependencyObject as FrameworkElement;
			if (frameworkElement == null)
			{
				return;
			}
			IValueConverter variantValueConverter = DependencyObjectPropertyBinder.GetVariantValueConverter(frameworkElement, dependencyProperty);
			binding.Converter = variantValueConverter;
		}

		/// <summary>
		/// The key has no type prefix, so it matches the key AddConverter uses for a
		/// FrameworkElement. Any entry already stored under it is reused as is; otherwise a new
		/// VariantValueConverter is created and added, so later binds of the same property share
		/// it.
		/// </summary>
		protected static IValueConverter GetVariantValueConverter(FrameworkElement element, DependencyProperty dependencyProperty)
		{
			IValueConverter valueConverter = null;
			string converterKeyName = DependencyObjectPropertyBinder.GetConverterKeyName(dependencyProperty, null);
			if (element.Resources.Contains(converterKeyName))
			{
				valueConverter = (IValueConverter)element.Resources[converterKeyName];
			}
			else
			{
				valueConverter = new VariantValueConverter();
				element.Resources.Add(converterKeyName, valueConverter);
			}
			return valueConverter;
		}

		/// <summary>
		/// Walks every property TypeDescriptor reports for the object and keeps those backed by a
		/// dependency property that carries a supported binding, keyed by their descriptor.
		/// </summary>
		protected Dictionary<DependencyPropertyDescriptor, BindingExpression> GetBindings(DependencyObject dependencyObject)
		{
			Dictionary<DependencyPropertyDescriptor, BindingExpression> dictionary = new Dictionary<DependencyPropertyDescriptor, BindingExpression>();
			foreach (object obj in TypeDescriptor.GetProperties(dependencyObject))
			{
				PropertyDescriptor propertyDescriptor = (PropertyDescriptor)obj;
				DependencyPropertyDescriptor dependencyPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(propertyDescriptor);
				if (dependencyPropertyDescriptor != null)
				{
					BindingExpression binding = this.GetBinding(dependencyObject, dependencyPropertyDescriptor.DependencyProperty);
					if (binding != null)
					{
						dictionary.Add(dependencyPropertyDescriptor, binding);
					}
				}
			}
			return dictionary;
		}

		/// <summary>
		/// Returns null for null inputs, for properties without a single Binding
		/// (GetBindingExpression yields null for multi and priority bindings) and for bindings the
		/// binding service does not support. All callers of this method therefore see only
		/// supported bindings.
		/// </summary>
		protected BindingExpression GetBinding(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
		{
			if (dependencyObject == null)
			{
				return null;
			}
			if (dependencyProperty == null)
			{
				return null;
			}
			BindingExpression bindingExpression = BindingOperations.GetBindingExpression(dependencyObject, dependencyProperty);
			if (bindingExpression == null)
			{
				return null;
			}
			return this.IsBindingSupported(bindingExpression) ? bindingExpression : null;
		}

		protected BindingExpression GetBinding(DependencyObject dependencyObject, string propertyName)
		{
			DependencyProperty dependencyProperty = dependencyObject.GetDependencyProperty(propertyName);
			if (dependencyProperty == null)
			{
				return null;
			}
			return this.GetBinding(dependencyObject, dependencyProperty);
		}

		protected static bool HasBindingCapability(object dependencyObject)
		{
			return dependencyObject is DependencyObject;
		}

		/// <summary>
		/// Rebinds only a property that already has a supported binding, and keeps its converter
		/// unless one is passed. The result is a boxed true or false from the bind, or null when
		/// there was nothing to rebind.
		/// </summary>
		private object Rebind(DependencyObject dependencyObject, string source, string propertyPath, IValueConverter converter = null)
		{
			BindingExpression binding = this.GetBinding(dependencyObject, propertyPath);
			if (binding == null)
			{
				return null;
			}
			if (converter == null)
			{
				converter = binding.ParentBinding.Converter;
			}
			return this.BindToDataItemInternal(dependencyObject, source, propertyPath, converter);
		}

		/// <summary>
		/// A null object or an unknown property gives string.Empty, while the DependencyProperty
		/// overload gives null when there is no supported binding, so callers may receive either.
		/// An empty name is resolved through GetDefaultProperty here, not through
		/// GetDefaultDependencyProperty as in binding.
		/// </summary>
		protected virtual string GetBoundDataItemName(DependencyObject dependencyObject, string propertyName)
		{
			if (dependencyObject == null)
			{
				return string.Empty;
			}
			if (string.IsNullOrEmpty(propertyName))
			{
				propertyName = dependencyObject.GetDefaultProperty();
			}
			DependencyProperty dependencyProperty = dependencyObject.GetDependencyProperty(propertyName);
			if (dependencyProperty == null)
			{
				return string.Empty;
			}
			return this.GetBoundDataItemName(dependencyObject, dependencyProperty);
		}

		protected virtual string GetBoundDataItemName(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
		{
			BindingExpression binding = this.GetBinding(dependencyObject, dependencyProperty);
			if (binding == null)
			{
				return null;
			}
			return this.GetBoundDataItemName(binding.ParentBinding);
		}

		/// <summary>
		/// The binding service describes the binding; its FullName is returned, or string.Empty
		/// when it gives no description.
		/// </summary>
		protected string GetBoundDataItemName(Binding binding)
		{
			BindingSourceDescription bindingSourceDescription = this.bindingService.Value.ProvideBindingSourceDescription(binding);
			if (bindingSourceDescription != null)
			{
				return bindingSourceDescription.FullName;
			}
			return string.Empty;
		}

		/// <summary>
		/// Returns the converter of a supported binding only if it implements IValueConverterCF;
		/// otherwise null.
		/// </summary>
		protected virtual IValueConverterCF GetValueConverter(DependencyObject dependencyObject, string propertyName)
		{
			if (dependencyObject == null)
			{
				return null;
			}
			BindingExpression binding = this.GetBinding(dependencyObject, propertyName);
			if (binding == null)
			{
				return null;
			}
			return binding.ParentBinding.Converter as IValueConverterCF;
		}

		protected virtual IExpressionConverter GetExpressionConverter(DependencyObject dependencyObject, string propertyName)
		{
			IExpressionConverter expressionConverter = this.GetValueConverter(dependencyObject, propertyName) as IExpressionConverter;
			// A converter without an ExpressionName counts as no expression converter.
			if (expressionConverter == null || string.IsNullOrEmpty(expressionConverter.ExpressionName))
			{
				return null;
			}
			return expressionConverter;
		}

		/// <summary>
		/// Clears directly through WPF, so, unlike ClearBinding, it removes no converter resources
		/// and publishes no events.
		/// </summary>
		protected virtual void ClearAllBindings(DependencyObject dependencyObject)
		{
			if (dependencyObject == null)
			{
				return;
			}
			BindingOperations.ClearAllBindings(dependencyObject);
		}

		protected virtual void ClearBinding(DependencyObject dependencyObject, string propertyName, bool restoreFallbackValue)
		{
			// An unknown name gives a null property, which the core overload ignores.
			DependencyProperty dependencyProperty = dependencyObject.GetDependencyProperty(propertyName);
			this.ClearBinding(dependencyObject, dependencyProperty, restoreFallbackValue);
		}

		protected virtual void ClearBinding(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
		{
			this.ClearBinding(dependencyObject, dependencyProperty, false);
		}

		/// <summary>
		/// No-op for a null object, a null property or a property without a binding expression.
		/// </summary>
		protected virtual void ClearBinding(DependencyObject dependencyObject, DependencyProperty dependencyProperty, bool restoreFallbackValue)
		{
			if (dependencyObject == null)
			{
				return;
			}
			if (dependencyProperty == null)
			{
				return;
			}
			object fallbackValue = null;
			// The fallback must be read while the binding still exists, because its FallbackValue
			// is lost once the binding is cleared.
			if (restoreFallbackValue)
			{
				fallbackValue = this.GetFallbackValue(dependencyObject, dependencyProperty);
			}
			// Raw WPF lookup rather than GetBinding, so unsupported bindings are cleared too and
			// lose their converter resource, but only supported ones publish a removal event.
			BindingExpression bindingExpression = BindingOperations.GetBindingExpression(dependencyObject, dependencyProperty);
			if (bindingExpression == null)
			{
				return;
			}
			bool isBindingSupported = this.IsBindingSupported(bindingExpression);
			BindingOperations.ClearBinding(dependencyObject, dependencyProperty);
			if (restoreFallbackValue)
			{
				// The restored value, which may be null, is written as the property's local value.
				dependencyObject.SetValue(dependencyProperty, fallbackValue);
			}
			// The converter is removed by instance, so this works for both key formats; a null
			// converter is skipped.
			DependencyObjectPropertyBinder.RemoveConverter(dependencyObject, bindingExpression.ParentBinding.Converter);
			if (isBindingSupported)
			{
				if (dependencyObject is FrameworkElement)
				{
					this.FireBindingRemoved(dependencyObject, dependencyProperty);
					return;
				}
				this.FireBindingRemovedOnNonVisual(dependencyObject, dependencyProperty);
			}
		}

		/// <summary>
		/// Gives the object itself when it is a FrameworkElement, else the Parent of an
		/// IParentContainer when that parent is a FrameworkElement; otherwise null, and converter
		/// bookkeeping is skipped.
		/// </summary>
		private static FrameworkElement GetParent(DependencyObject dependencyObject)
		{
			FrameworkElement frameworkElement = dependencyObject as FrameworkElement;
			if (frameworkElement != null)
			{
				return (FrameworkElement)dependencyObject;
			}
			IParentContainer parentContainer = dependencyObject as IParentContainer;
			if (!(dependencyObject is IParentContainer) || parentContainer.Parent == null)
			{
				return null;
			}
			return parentContainer.Parent as FrameworkElement;
		}

		/// <summary>
		/// Replaces any resource already stored under the key, so one converter per key is kept on
		/// the element or its parent container.
		/// </summary>
		protected static void AddConverter(DependencyObject dependencyObject, DependencyProperty dependencyProperty, IValueConverter converter)
		{
			string converterKeyName = DependencyObjectPropertyBinder.GetConverterKeyName(dependencyProperty, dependencyObject);
			FrameworkElement frameworkElement = DependencyObjectPropertyBinder.GetParent(dependencyObject);
			if (frameworkElement == null)
			{
				return;
			}
			if (frameworkElement.Resources.Contains(converterKeyName))
			{
				frameworkElement.Resources.Remove(converterKeyName);
			}
			frameworkElement.Resources.Add(converterKeyName, converter);
		}

		/// <summary>
		/// Only the first entry holding this converter instance is removed.
		/// </summary>
		private static void RemoveConverter(DependencyObject dependencyObject, IValueConverter currentConverter)
		{
			IValueConverter valueConverter = currentConverter;
			if (valueConverter == null)
			{
				return;
			}
			FrameworkElement frameworkElement = DependencyObjectPropertyBinder.GetParent(dependencyObject);
			if (frameworkElement == null)
			{
				return;
			}
			object existingResourceKey = DependencyObjectPropertyBinder.GetExistingResourceKey(frameworkElement, currentConverter);
			if (existingResourceKey != null)
			{
				frameworkElement.Resources.Remove(existingResourceKey);
			}
		}

		protected virtual void UpdateBindings(IEnumerable<DependencyObject> dependencyObjects)
		{
			foreach (DependencyObject dependencyObject in dependencyObjects)
			{
				this.UpdateBindings(dependencyObject);
			}
		}

		/// <summary>
		/// For ISubItems objects, the intervals of StringIntervalMapper properties are refreshed
		/// first. After that each supported binding re-reads its source through UpdateTarget;
		/// unsupported bindings are left alone.
		/// </summary>
		protected virtual void UpdateBindings(DependencyObject dependencyObject)
		{
			bool hasSubItems = dependencyObject is ISubItems;
			foreach (DependencyProperty dependencyProperty in dependencyObject.GetDependencyProperties())
			{
				if (hasSubItems)
				{
					this.UpdateNumberDependencyProperty(dependencyObject, dependencyProperty);
				}
				BindingExpression binding = this.GetBinding(dependencyObject, dependencyProperty);
				if (binding != null)
				{
					binding.UpdateTarget();
				}
			}
		}

		/// <summary>
		/// Recurses into each interval through UpdateBindings, and intervals that implement
		/// ISubItems descend further.
		/// </summary>
		private void UpdateNumberDependencyProperty(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
		{
			if (!typeof(StringIntervalMapper).IsAssignableFrom(dependencyProperty.PropertyType))
			{
				return;
			}
			StringIntervalMapper stringIntervalMapper = (StringIntervalMapper)dependencyObject.GetValue(dependencyProperty);
			if (stringIntervalMapper != null)
			{
				foreach (StringInterval stringInterval in stringIntervalMapper.Intervals)
				{
					this.UpdateBindings(stringInterval);
				}
			}
		}

		/// <summary>
		/// A null expression or one without a parent Binding counts as unsupported; otherwise the
		/// binding service decides.
		/// </summary>
		private bool IsBindingSupported(BindingExpression bindingExpression)
		{
			if (bindingExpression != null && bindingExpression.ParentBinding != null)
			{
				return this.bindingService.Value.IsSupporting(bindingExpression.ParentBinding);
			}
			return false;
		}

		protected void FireBindingAdded(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
		{
			// Outside design mode nothing is published, and the event broker lazy is not resolved.
			if (!PeldevioDesignerProperties.IsInDesignMode)
			{
				return;
			}
			this.eventBrokerService.Value.Publish<BindingAddedEvent, BindingEventArgs>(new BindingEventArgs(dependencyObject, dependencyProperty));
		}

		private void FireBindingRemoved(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
		{
			if (!PeldevioDesignerProperties.IsInDesignMode)
			{
				return;
			}
			this.eventBrokerService.Value.Publish<BindingRemovedEvent, BindingEventArgs>(new BindingEventArgs(dependencyObject, dependencyProperty));
		}

		protected void FireBindingAddedOnNonVisual(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
		{
			if (!PeldevioDesignerProperties.IsInDesignMode)
			{
				return;
			}
			this.eventBrokerService.Value.Publish<BindingAddedOnNonVisualEvent, BindingEventArgs>(new BindingEventArgs(dependencyObject, dependencyProperty));
		}

		private void FireBindingRemovedOnNonVisual(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
		{
			if (!PeldevioDesignerProperties.IsInDesignMode)
			{
				return;
			}
			this.eventBrokerService.Value.Publish<BindingRemovedOnNonVisualEvent, BindingEventArgs>(new BindingEventArgs(dependencyObject, dependencyProperty));
		}

		/// <summary>
		/// Never returns null: with no supported binding, or when the service gives no description,
		/// the shared NullBindingSourceDescription instance is returned.
		/// </summary>
		protected virtual BindingSourceDescription GetBindingSourceDescription(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
		{
			BindingExpression binding = this.GetBinding(dependencyObject, dependencyProperty);
			if (binding != null)
			{
				return this.GetBindingSourceDescription(binding.ParentBinding);
			}
			return NullBindingSourceDescription.Instance;
		}

		protected virtual BindingSourceDescription GetBindingSourceDescription(Binding binding)
		{
			BindingSourceDescription bindingSourceDescription = this.bindingService.Value.ProvideBindingSourceDescription(binding);
			if (bindingSourceDescription == null)
			{
				bindingSourceDescription = NullBindingSourceDescription.Instance;
			}
			return bindingSourceDescription;
		}

		/// <summary>
		/// Asks the registered providers in registration order and returns the first type one
		/// reports; null when there is no supported binding or no provider answers.
		/// </summary>
		private Type GetDataSourceType(object dependencyObject, string propertyName)
		{
			BindingExpression bindingExpression = this.GetBinding(dependencyObject as DependencyObject, propertyName);
			if (bindingExpression == null)
			{
				return null;
			}
			Binding parentBinding = bindingExpression.ParentBinding;
			using (List<IBindingSourceDescriptionProviderWpf>.Enumerator enumerator = BindingSourceDescriptionProviders.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Type result;
					if (enumerator.Current.TryGetTypeOfSource(parentBinding, dependencyObject as DependencyObject, out result))
					{
						return result;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Works from a BindingDescription without asking the binding service, so support is not
		/// checked; a target that is not a DependencyObject is passed as null.
		/// </summary>
		private static Type GetDataSourceType(BindingDescription description)
		{
			using (List<IBindingSourceDescriptionProviderWpf>.Enumerator enumerator = BindingSourceDescriptionProviders.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Type result;
					if (enumerator.Current.TryGetTypeOfSource(description.Source, description.Target.Target as DependencyObject, out result))
					{
						return result;
					}
				}
			}
			return null;
		}

		[DebuggerStepThrough]
		Dictionary<DependencyPropertyDescriptor, BindingExpression> IPropertyBinderWpf.GetBindings(DependencyObject dependencyObject)
		{
			return this.GetBindings(dependencyObject);
		}

		/// <summary>
		/// The "as" cast turns a non-DependencyObject into null, which GetBinding answers with
		/// null.
		/// </summary>
		[DebuggerStepThrough]
		object IPropertyBinderWpf.GetBinding(object dependencyObject, DependencyProperty dependencyProperty)
		{
			return this.GetBinding(dependencyObject as DependencyObject, dependencyProperty);
		}

		[DebuggerStepThrough]
		string IPropertyBinderWpf.GetBoundDataItemName(Binding binding)
		{
			return this.GetBoundDataItemName(binding);
		}

		[DebuggerStepThrough]
		string IPropertyBinderWpf.GetBoundDataItemName(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
		{
			return this.GetBoundDataItemName(dependencyObject, dependencyProperty);
		}

		[DebuggerStepThrough]
		void IPropertyBinderWpf.BindToDataItem(DependencyObject dependencyObject, DependencyProperty dependencyProperty, string source, IValueConverter converter)
		{
			this.BindToDataItem(dependencyObject, dependencyProperty, source, converter);
		}

		[DebuggerStepThrough]
		void IPropertyBinderWpf.UpdateBindings(IEnumerable<DependencyObject> dependencyObjects)
		{
			this.UpdateBindings(dependencyObjects);
		}

		[DebuggerStepThrough]
		void IPropertyBinderWpf.UpdateBindings(DependencyObject dependencyObject)
		{
			this.UpdateBindings(dependencyObject);
		}

		[DebuggerStepThrough]
		BindingSourceDescription IPropertyBinderWpf.GetBindingSourceDescription(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
		{
			return this.GetBindingSourceDescription(dependencyObject, dependencyProperty);
		}

		[DebuggerStepThrough]
		BindingSourceDescription IPropertyBinderWpf.GetBindingSourceDescription(Binding binding)
		{
			return this.GetBindingSourceDescription(binding);
		}

		[DebuggerStepThrough]
		object IPropertyBinder.GetBinding(object dependencyObject, string propertyName)
		{
			return this.GetBinding(dependencyObject as DependencyObject, propertyName);
		}

		[DebuggerStepThrough]
		bool IPropertyBinder.HasBindingCapability(object dependencyObject)
		{
			return DependencyObjectPropertyBinder.HasBindingCapability(dependencyObject);
		}

		[DebuggerStepThrough]
		bool IPropertyBinder.BindToRealtimeDataItem(object dependencyObject, string propertyName, string source, object converter)
		{
			throw new NotImplementedException("Please use property path 'RealtimeData' instead.");
		}

		[DebuggerStepThrough]
		bool IPropertyBinder.BindToDataItem(object dependencyObject, string dataItemFullName, string propertyName, object converter)
		{
			// Unlike the other members, this uses a direct cast, so a non-DependencyObject throws
			// InvalidCastException. A converter that is not an IValueConverter becomes null, which
			// selects variant handling.
			return this.BindToDataItemInternal((DependencyObject)dependencyObject, dataItemFullName, propertyName, converter as IValueConverter);
		}

		[DebuggerStepThrough]
		object IPropertyBinder.RebindDataItem(object dependencyObject, string dataItemFullName, string propertyName)
		{
			return this.Rebind(dependencyObject as DependencyObject, dataItemFullName, propertyName, null);
		}

		[DebuggerStepThrough]
		string IPropertyBinder.GetBoundDataItemName(object dependencyObject)
		{
			// An empty name selects the object's default property.
			return this.GetBoundDataItemName(dependencyObject as DependencyObject, string.Empty);
		}

		[DebuggerStepThrough]
		string IPropertyBinder.GetBoundDataItemName(object dependencyObject, string propertyName)
		{
			return this.GetBoundDataItemName(dependencyObject as DependencyObject, propertyName);
		}

		[DebuggerStepThrough]
		IValueConverterCF IPropertyBinder.GetValueConverter(object dependencyObject, string propertyName)
		{
			return this.GetValueConverter(dependencyObject as DependencyObject, propertyName);
		}

		[DebuggerStepThrough]
		IExpressionConverter IPropertyBinder.GetExpressionConverter(object dependencyObject, string propertyName)
		{
			return this.GetExpressionConverter(dependencyObject as DependencyObject, propertyName);
		}

		[DebuggerStepThrough]
		void IPropertyBinder.ClearAllBindings(object dependencyObject)
		{
			this.ClearAllBindings(dependencyObject as DependencyObject);
		}

		[DebuggerStepThrough]
		void IPropertyBinder.ClearBinding(object dependencyObject, string propertyName, bool restoreFallbackValue)
		{
			this.ClearBinding(dependencyObject as DependencyObject, propertyName, restoreFallbackValue);
		}

		[DebuggerStepThrough]
		Type IPropertyBinder.GetDataSourceType(object dependencyObject, string propertyName)
		{
			return this.GetDataSourceType(dependencyObject, propertyName);
		}

		[DebuggerStepThrough]
		Type IPropertyBinder.GetDataSourceType(BindingDescription description)
		{
			return DependencyObjectPropertyBinder.GetDataSourceType(description);
		}

		/// <summary>
		/// The registry is static and shared by every binder instance. The asserts reject null and
		/// duplicates, and registration order sets priority in GetDataSourceType.
		/// </summary>
		public static void RegisterBindingSourceDescriptionProvider(IBindingSourceDescriptionProviderWpf provider)
		{
			Assert.IsNotNull(provider);
			Assert.IsFalse(DependencyObjectPropertyBinder.BindingSourceDescriptionProviders.Contains(provider));
			DependencyObjectPropertyBinder.BindingSourceDescriptionProviders.Add(provider);
		}

		/// <summary>
		/// Affects every binder instance, because the list is static.
		/// </summary>
		public static void ClearBindingSourceDescriptionProviders()
		{
			DependencyObjectPropertyBinder.BindingSourceDescriptionProviders.Clear();
		}

		/// <summary>
		/// Read by both GetDataSourceType overloads in list order.
		/// </summary>
		protected static readonly List<IBindingSourceDescriptionProviderWpf> BindingSourceDescriptionProviders = new List<IBindingSourceDescriptionProviderWpf>();

		/// <summary>
		/// Resolved only when a design-mode binding event is published.
		/// </summary>
		private readonly ILazy<IEventBrokerService> eventBrokerService;

		/// <summary>
		/// Its indexer turns source names into proxies, and it is also the Source of every binding
		/// built here.
		/// </summary>
		private readonly IDataItemProxyProvider dataItemProxyProvider;

		private const string ConverterKeyFormat = "{0}Converter";

		/// <summary>
		/// Resolved on the first support check or description request; GetBinding uses it to filter
		/// bindings.
		/// </summary>
		private readonly ILazy<IBindingService> bindingService;
	}
}
