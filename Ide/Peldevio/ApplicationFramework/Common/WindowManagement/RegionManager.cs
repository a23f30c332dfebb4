using System;
using System.Collections.Generic;
using System.Windows;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.Common.WindowManagement
{
	///<summary>
	/// An implementation of a simple region manager
	///</summary>
	public class RegionManager : IRegionManager
	{
		// Keeps entered region adapters in memory
		private readonly Dictionary<Type, IRegionAdapter> regionAdapters;
		// Keeps registered views in memory
		private readonly Dictionary<string, ViewProvider> viewTypes;

		/// <summary>
		/// The region name property
		/// </summary>
		public static readonly DependencyProperty RegionNameProperty;


        /// <summary>
        /// Initializes static members of the <see cref="T:RegionManager"/> class.
        /// </summary>
		static RegionManager()
		{
			// Changing this attached property on an element starts region setup through
			// OnRegionNameChanged.
			RegionNameProperty = DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(OnRegionNameChanged));
		}

		///<summary>
		/// Ctor of the <see cref="RegionManager"/> class.
		///</summary>
		public RegionManager()
		{
			regionAdapters = new Dictionary<Type, IRegionAdapter>();
			viewTypes = new Dictionary<string, ViewProvider>();
		}

		///<summary>
		/// Gets the region name assigned to a control
		///</summary>
		///<param name="target">The control</param>
		///<returns></returns>
		public static string GetRegionName(DependencyObject target)
		{
			Assert.IsNotNull(target, "target");
			return (string)target.GetValue(RegionNameProperty);
		}

		///<summary>
		/// Sets the region name to a control
		///</summary>
		///<param name="target">The control</param>
		///<param name="value">the name of the region</param>
		public static void SetRegionName(DependencyObject target, string value)
		{
			Assert.IsNotNull(target, "target");
			Assert.IsNotNullOrEmpty(value, "value");

			target.SetValue(RegionNameProperty, value);
		}

		///<summary>
		/// Registers a new adapter for a specific target control
		///</summary>
		///<typeparam name="T">Type of the control</typeparam>
		///<param name="adapter">The control</param>
		public void RegisterRegionAdapter<T>(IRegionAdapter adapter) where T : FrameworkElement
		{
			// Adapters are keyed by exact type, so one registration per control type.
			Assert.IsFalse(regionAdapters.ContainsKey(typeof(T)), "Attempting duplicate registration of region adapter key");

			regionAdapters[typeof(T)] = adapter;
		}

		///<summary>
		/// Registers a view to a specific region name
		///</summary>
		///<param name="regionName"></param>
		///<param name="viewType"></param>
		public void RegisterViewWithRegion(string regionName, Type viewType)
		{
			Assert.IsNotNullOrEmpty(regionName, "regionName");
			Assert.IsNotNull(viewType, "viewType");

			// The view type must have a public parameterless constructor, and a new instance is
			// created each time the region is set up.
			RegisterViewWithRegion(regionName, () => Activator.CreateInstance(viewType));
		}

		///<summary>
		/// Registers a view to a specific region name using a delegate to created the view
		///</summary>
		///<param name="regionName"></param>
		///<param name="viewProvider"></param>
		public void RegisterViewWithRegion(string regionName, Func<object> viewProvider)
		{
			Assert.IsNotNullOrEmpty(regionName, "regionName");
			Assert.IsNotNull(viewProvider, "viewProvider");

			// A later registration for the same region name replaces the earlier provider.
			viewTypes[regionName] = new ViewProvider(viewProvider);
		}

		///<summary>
		/// Finds a right adapter for a control and registers the view in the region manager
		///</summary>
		///<param name="regionTarget"></param>
		///<param name="regionName"></param>
		public void InitializeRegion(FrameworkElement regionTarget, string regionName)
		{
			Assert.IsNotNull(regionTarget, "regionTarget");
			Assert.IsNotNullOrEmpty(regionName, "regionName");

			IRegionAdapter adapter;
			// The lookup uses the runtime type exactly; an adapter registered for a base class
			// does not match a derived control.
			if (!regionAdapters.TryGetValue(regionTarget.GetType(), out adapter))
			{
				throw new ArgumentException("No adapter registered with for control type '{0}'".InvariantFormat(regionTarget), "regionTarget");
			}

			ViewProvider viewProvider;
			if (viewTypes.TryGetValue(regionName, out viewProvider))
			{
				adapter.Adapt(regionTarget, viewProvider.GetFrameworkElement());
			}
			else
			{
				// A region with no registered view is still adapted, with null as the view.
				adapter.Adapt(regionTarget, null);
			}
		}

		/// <summary>
		/// Runs whenever the region name changes, so giving the same element a new name sets it up
		/// again.
		/// </summary>
		private static void OnRegionNameChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			// The cast throws if the property is attached to an element that is not a
			// FrameworkElement.
			var targetControl = (FrameworkElement)dependencyObject;

			string regionName = (string)e.NewValue;
			// Uses whichever IRegionManager the service container returns, not a particular
			// instance.
			ServiceContainerCF.GetService<IRegionManager>().InitializeRegion(targetControl, regionName);
		}

		private class ViewProvider
		{
			private readonly Func<object> viewProvider;

			public ViewProvider(Func<object> viewProvider)
			{
				Assert.IsNotNull(viewProvider, "viewProvider");
				this.viewProvider = viewProvider;
			}

			public FrameworkElement GetFrameworkElement()
			{
				// The cast throws InvalidCastException when the provider returns something that is
				// not a FrameworkElement.
				return (FrameworkElement)this.viewProvider();
			}
		}
	}
}
