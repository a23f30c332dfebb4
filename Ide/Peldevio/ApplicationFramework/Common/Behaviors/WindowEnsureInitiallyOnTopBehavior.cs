/*
 * Brings the attached window forward when it first appears. On Initialized it sets Topmost from
 * one catalog value and activates the window. On ContentRendered it sets Topmost again from
 * another value, replacing the first setting once content has rendered.
 */
using System.Windows;
using System.Windows.Interactivity;
using cw = Common.Ide.StringCatalogs.CommonIdeNumericCatalogAccessor;
using System;
namespace Peldevio.ApplicationFramework.Common.Behaviors
{
	public class WindowEnsureInitiallyOnTopBehavior : Behavior<Window>
	{
		protected override void OnAttached()
		{
			base.OnAttached();
			base.AssociatedObject.Initialized += OnInitialized;
			base.AssociatedObject.ContentRendered += OnContentRendered;
		}

		private void OnContentRendered(object sender, EventArgs e)
		{
			base.AssociatedObject.Topmost = (cw.bay(0) != 0);
		}

		private void OnInitialized(object sender, EventArgs e)
		{
			base.AssociatedObject.Topmost = (cw.bay(1) != 0);
			base.AssociatedObject.Activate();
		}

		/// <summary>
		/// Both handlers are removed together, matching the two subscriptions made in OnAttached.
		/// </summary>
		protected override void OnDetaching()
		{
			if (base.AssociatedObject != null)
			{
				base.AssociatedObject.Initialized -= OnInitialized;
				base.AssociatedObject.ContentRendered -= OnContentRendered;
			}
			base.OnDetaching();
		}
	}
}
