using System.Windows;
using System.Windows.Data;
using Core.Api.Utilities;
using Core.Controls.Api.Bindings.DataSources;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
  /// <summary>
  /// This class facilitates binding support for <see cref="StringIntervalMapper"/>.
  /// It allows bindings (especially <see cref="IAddressDescriptor"/>) to be created and re-bound during run-time.
  /// This can be used in cases, when the AddressAttribute is not available or does not allow to re-bind the property during run-time.
  /// </summary>
  public static class IntervalMapperBindingsBehavior
  {
    /// <summary>
    /// DependencyProperty to enable / disable re-binding during run-time.
    /// Defaults to false.
    /// </summary>
    /// <remarks>
    /// This property is attached to a FrameworkElement which has to implement ISupportStringIntervals.
    /// </remarks>
    public static readonly DependencyProperty RebindInRuntimeProperty = DependencyProperty.RegisterAttached
      ("RebindInRuntime", typeof(bool), typeof(IntervalMapperBindingsBehavior), new FrameworkPropertyMetadata(false, RebindInRuntimeChanged));
    
    private static readonly ILazy<IPropertyBinderFactory> propertyBinderFactory = ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>();

    /// <summary>
    /// These fields are shared by every element that uses the behavior. Each enabled element
    /// overwrites them, so they hold only the most recently processed element, window and binder.
    /// </summary>
    private static FrameworkElement elementToBeBound;
    private static IScreenWindow screenWindow;
    private static IPropertyBinderWpf propertyBinder;
    
    public static bool GetRebindInRuntime(FrameworkElement target)
    {
      return (bool)target.GetValue(RebindInRuntimeProperty);
    }

    public static void SetRebindInRuntime(FrameworkElement target, bool value)
    {
      target.SetValue(RebindInRuntimeProperty, value);
    }

    private static bool GetIfBehaviorEnabled(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
      // do not execute in designer!
      if (PeldevioDesignerProperties.IsInDesignMode)
        return false;

      // is behavior enabled at all?
      var newValue = (bool)e.NewValue;
      // Setting the property to false enables nothing, and it does not detach a handler that an
      // earlier true value attached.
      if (!newValue)
        return false;

      // we need a FrameworkElement to work with
      elementToBeBound = dependencyObject as FrameworkElement;
      if (elementToBeBound == null)
        return false;

      // the FrameworkElement must implement ISupportStringIntervals to be able to support it
      if (!typeof(ISupportStringIntervals).IsAssignableFrom(elementToBeBound.GetType()))
        return false;

      return true;
    }

    /// <summary>
    /// Remove the current binding* and create a new one to trigger re-binding. This will also cause the (oneWay) PropertyBinder for IAddressDescriptor/IAddressBookDescriptor to trigger
    /// 
    /// * this is done, because the "NotifyArt" (converter) may have changed.
    /// In this case simply calling GetBindingExpression(...).UpdateSource() would not be enough in a OneWay binding.
    /// </summary>
    private static void RebindProperty(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
    {
      var bindingExpression = propertyBinder.GetBinding(dependencyObject, dependencyProperty) as BindingExpression;
      // Properties without a binding expression, or whose binding is not a plain Binding, are left
      // untouched.
      if (bindingExpression == null || bindingExpression.ParentBinding == null)
        return;

      // only re-bind LocalPropertyBindingSourceDescriptions
      var bindingSourceDescription = propertyBinder.GetBindingSourceDescription(bindingExpression.ParentBinding);
      // Only bindings described as local property sources are recreated; address bindings and
      // other kinds keep their current binding.
      if (bindingSourceDescription == null || !(bindingSourceDescription is ILocalPropertyBindingSourceDescription))
        return;

      RecreateBinding(dependencyObject, dependencyProperty, bindingExpression.ParentBinding);
    }

    /// <summary>
    /// Completely remove the binding and create it anew, so that the IAddressDescriptor/IAddressBookDescriptor is properly updated.
    /// </summary>
    private static void RecreateBinding(DependencyObject dependencyObject, DependencyProperty dependencyProperty, Binding binding)
    {
      // The new binding takes its source from the current screen window and copies only path,
      // mode, converter and update trigger. Other settings of the old binding are not carried
      // over.
      var newBinding = new Binding(binding.Path.Path)
                         {
                           Source = screenWindow,
                           Mode = binding.Mode,
                           Converter = binding.Converter,
                           UpdateSourceTrigger = binding.UpdateSourceTrigger
                         };
      
      // Clearing first forces a fresh binding expression, so a changed converter is picked up even
      // for one-way bindings.
      BindingOperations.ClearBinding(dependencyObject, dependencyProperty);
      BindingOperations.SetBinding(dependencyObject, dependencyProperty, newBinding);
    }

    /// <summary>
    /// Get the window the element is part of
    /// </summary>
    private static IScreenWindow GetIScreenWindow(DependencyObject dependencyObject)
    {
      if (dependencyObject == null)
        return null;

      // The walk follows logical parents only. It reaches null and returns null when no screen
      // window is an ancestor.
      dependencyObject = LogicalTreeHelper.GetParent(dependencyObject);

      // check if the parent is our screen
      if (dependencyObject is IScreenWindow)
        return (IScreenWindow)dependencyObject;
      
      return GetIScreenWindow(dependencyObject);
    }

    private static void RebindOnInitialized(object sender, System.EventArgs e)
    {
      // The handler detaches itself, so rebinding runs once per enable.
      elementToBeBound = (FrameworkElement)sender;
      elementToBeBound.Initialized -= RebindOnInitialized;

      screenWindow = GetIScreenWindow(elementToBeBound);
      if (screenWindow == null)
        return;

      // Without a WPF property binder the original bindings stay in place.
      propertyBinder = propertyBinderFactory.Value.GetPropertyBinder(elementToBeBound) as IPropertyBinderWpf;
      if (propertyBinder == null)
        return;

      var stringIntervalMapper = StringIntervalHelper.GetStringIntervalMapper(elementToBeBound);
      if (stringIntervalMapper == null)
        return;
      
      var intervals = stringIntervalMapper.Intervals;
      // Only each interval's Value is rebound. A binding on an interval's source stays as it was.
      foreach (var interval in intervals)
      {
        // only process the value, not the source (usually no binding here, there may be a binding for source - if the mapper is based on an IPropertyDescriptor)
        RebindProperty(interval,Interval<string>.ValueProperty);
      }
    }

    private static void RebindInRuntimeChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
      if (!GetIfBehaviorEnabled(dependencyObject, e))
        return;
      
      // binding must happen delayed - so we need to process when the element was initialized
      elementToBeBound.Initialized += RebindOnInitialized;
    }
  }
}
