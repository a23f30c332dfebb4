using System;
using System.Collections.Generic;
using System.Windows;
using Core.Utilities.Assertion;
using Core.Api.Service;
using Peldevio.ApplicationFramework.WindowManagement;
using Peldevio.ApplicationFramework.Common.WindowManagement;

/// <summary>
/// WINDOWS only
/// 
/// Wiring for region definition/view injection during the traversal of the visual tree.
/// </summary>
namespace Peldevio.ApplicationFramework.WindowManagement
{
	/// <summary>
	/// WINDOWS only
	/// </summary>
	public class RegionManager : IRegionManager
	{
		/// <summary>
		/// Keyed by the exact runtime type of a control, so a subclass of a registered control type
		/// finds no adapter unless it is registered itself.
		/// </summary>
		private readonly Dictionary<Type, IRegionAdapter> _regionAdapters;
		/// <summary>
		/// One entry per region name; registering again under the same name replaces the earlier
		/// view provider.
		/// </summary>
		private readonly Dictionary<string, RegistrationContainer> _viewRegistry;

		/// <summary>
		/// Intended to be a component of the framework API
		/// 
		/// Attached property that can be applied to controls on their XAML, e.g.:
		/// &lt;mine:MyItemsControl ItemsSource="{Binding Items1}" RegionManager.RegionName="MyRegion" /&gt;
		/// </summary>
		public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
			"RegionName",
			typeof(string),
			typeof(RegionManager),
			new PropertyMetadata(OnSetRegionNameCallback));

		static RegionManager()
		{
		}

		/// <summary>
		/// Default constructor
		/// </summary>
		public RegionManager()
		{
			_regionAdapters = new Dictionary<Type, IRegionAdapter>();
			_viewRegistry = new Dictionary<string, RegistrationContainer>();
		}

		/// <summary>
		/// Retrieves the value of the region name on the specified target.
		/// </summary>
		/// <param name="target">DependencyObject on which to query the value.</param>
		/// <returns>Region name associated with the target.</returns>
		public static string GetRegionName(DependencyObject target)
		{
			Assert.IsNotNull(target, "RegionManager.GetRegionName(): target cannot be 'null'.");
			return (string)target.GetValue(RegionNameProperty);
		}

		/// <summary>
		/// Sets the name of the region to be defined and bound to the specified target.
		/// 
		/// If you are using the attached property in XAML, calling this method will execute the region initialization trigger.
		/// </summary>
		/// <param name="target">DependencyObject on which to set the value.</param>
		/// <param name="value">Name of the region.</param>
		public static void SetRegionName(DependencyObject target, string value)
		{
			Assert.IsNotNull(target, "RegionManager.SetRegionName(): target cannot be 'null'.");
			Assert.IsNotNullOrEmpty(value, "RegionManager.SetRegionName(): the region name '" + value + "' cannot be 'null'.");

			target.SetValue(RegionNameProperty, value);
		}

		/// <summary>
		/// Registers a region adapter with the specified type.
		/// 
		/// Region adapters are dependencies on visual controls that need to go through a list of Views and inject or eject them logically within thecontainer.
		/// </summary>
		/// <typeparam name="T">T must be a visual FrameworkElement</typeparam>
		/// <param name="adapter">region adapter implementation associated with the type</param>
		public void RegisterRegionAdapter<T>(IRegionAdapter adapter) where T : FrameworkElement
		{
			// A second adapter for the same control type is rejected here rather than silently
			// replacing the first.
			Assert.IsFalse(_regionAdapters.ContainsKey(typeof(T)), "RegionManager.RegisterRegionAdapter(): adapter for type '" + typeof(T) + "' already registered.");
			_regionAdapters[typeof(T)] = adapter;
		}

		/// <summary>
		/// Registers a view by type dependency and automatically injects the view by creating an instance of the view. The view type must have a constructor without parameters.
		/// </summary>
		/// <param name="regionName">Name of the region that should contain the view</param>
		/// <param name="viewType">Type of the view that should be injected</param>
		public void RegisterViewWithRegion(string regionName, Type viewType)
		{
			Assert.IsNotNull(viewType, "RegionManager.RegisterViewWithRegion(): injected view type cannot be null.");
			Assert.IsNotNullOrEmpty(regionName, "RegionManager.RegisterViewWithRegion(): injected view must be bound to a non-empty and non-null string region.");

			// The lambda runs Activator.CreateInstance each time a region initializes, so every
			// region gets a fresh view and a type without a parameterless constructor fails only
			// at that point.
			RegisterViewWithRegion(regionName, () => Activator.CreateInstance(viewType));
		}

		/// <summary>
		/// Registers a view by type dependency and automatically injects the view by proxying the view instance instantiation process.
		/// </summary>
		/// <param name="regionName">Name of the region that should contain the view</param>
		/// <param name="viewProvider">Provider for resolving the instance of the view to be injected</param>
		public void RegisterViewWithRegion(string regionName, Func<object> viewProvider)
		{
			Assert.IsNotNullOrEmpty(regionName, "RegionManager.RegisterViewWithRegion(): injected view must be bound to a non-empty and non-null string region.");
			Assert.IsNotNull(viewProvider, "RegionManager.RegisterViewWithRegion(): injected view type cannot be null.");

			// Indexer assignment, so the last registration for a region name wins.
			_viewRegistry[regionName] = new RegistrationContainer(viewProvider);
		}

		/// <summary>
		/// Initializes view injection container for the specified target.
		/// </summary>
		/// <param name="regionTarget">target within the visual tree that implements all of our region adapter support</param>
		/// <param name="regionName">name of the region used for further binding</param>
		public void InitializeRegion(FrameworkElement regionTarget, string regionName)
		{
			Assert.IsNotNull(regionTarget, "RegionManager.InitializeRegion(): target visual element cannot be null.");
			Assert.IsNotNullOrEmpty(regionName, "RegionManager.InitializeRegion(): region name cannot be null or empty.");

			// Adapters are looked up by the control's exact type, not its base types.
			if (_regionAdapters.TryGetValue(regionTarget.GetType(), out var currentRegionAdapter))
			{
				if (_viewRegistry.TryGetValue(regionName, out var currentRegistrationContainer))
				{
					// The view is created at initialization time, so a view registered after its
					// region has already initialized is never injected into it.
					currentRegionAdapter.Adapt(regionTarget, currentRegistrationContainer.CreateView());
				}
				else
				{
					// Adapters must accept null, which is passed when a region has no registered
					// view.
					currentRegionAdapter.Adapt(regionTarget, (FrameworkElement)null);
				}
			}
			else
			{
				// A control carrying a region name but no adapter for its type fails here, during
				// tree construction.
				throw new ArgumentException("RegionManager.InitializeRegion(): region name '" + regionTarget + "' cannot be null or empty.", nameof(regionTarget));
			}
		}

		/// <summary>
		/// This is the call to initialize the regiond for the visual tree controls as we are building the control onto the tree.
		/// </summary>
		/// <param name="regionTarget">target that had property changed</param>
		/// <param name="e">Event arguments</param>
		private static void OnSetRegionNameCallback(DependencyObject regionTarget, DependencyPropertyChangedEventArgs e)
		{
			// The attached property is only usable on FrameworkElement; any other DependencyObject
			// makes this cast throw.
			FrameworkElement view = (FrameworkElement)regionTarget;
			string newValue = (string)e.NewValue;
			// The static callback goes through the service container, so an IRegionManager must be
			// registered before any XAML that sets RegionName is loaded. Clearing the property
			// also lands here with a null name, which InitializeRegion rejects.
			ServiceContainerCF.GetService<IRegionManager>().InitializeRegion(view, newValue);
		}

		/// <summary>
		/// Helper class used by classes that want to provide instances of view instances.
		/// </summary>
		private class RegistrationContainer
		{
			private readonly Func<object> _viewProvider;

			public RegistrationContainer(Func<object> viewProvider)
			{
				Assert.IsNotNull(viewProvider, "Constructor() - RegionManager.RegistrationContainer.Constructor(): The view provider implementation cannot be null.");
				_viewProvider = viewProvider;
			}

			public FrameworkElement CreateView()
			{
				// A provider that returns something other than a FrameworkElement throws here, at
				// view creation rather than at registration.
				return (FrameworkElement)_viewProvider();
			}
		}
	}
}
