/*
 * Lets a bound value close a window: when IsCloseRequested changes to true, the change callback
 * closes the window this behavior is attached to. Changing the value back to false does nothing.
 * The property's name, default value and metadata options all come from the string and numeric
 * catalogs.
 */
using System.Windows;
using System;
using ct = Common.Ide.StringCatalogs.CommonIdeStringCatalogAccessor;
using cw = Common.Ide.StringCatalogs.CommonIdeNumericCatalogAccessor;
namespace Peldevio.ApplicationFramework.Common.Behaviors
{
	public class WindowCloseBehavior : LocalizedBehaviorBase<Window>
	{
		public static readonly DependencyProperty IsCloseRequestedDependencyProperty = DependencyProperty.Register(ct.bau(30507), typeof(bool), typeof(WindowCloseBehavior), new FrameworkPropertyMetadata((cw.bay(0) != 0), (FrameworkPropertyMetadataOptions)cw.bay(9), OnIsCloseRequestedChanged));

		public bool IsCloseRequested
		{
			get
			{
				return (bool)GetValue(IsCloseRequestedDependencyProperty);
			}
			set
			{
				SetValue(IsCloseRequestedDependencyProperty, value);
			}
		}

		private static void OnIsCloseRequestedChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			WindowCloseBehavior windowCloseBehavior = dependencyObject as WindowCloseBehavior;
			if (windowCloseBehavior != null && Convert.ToBoolean(e.NewValue))
			{
				windowCloseBehavior.AssociatedObject.Close();
			}
		}
	}
}
