/*
 * Lets the user move the attached window by pressing the left mouse button on it. MouseDown is
 * hooked on attach and unhooked on detach, and any other button returns at once.
 */
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows;
using cw = Common.Ide.StringCatalogs.CommonIdeNumericCatalogAccessor;
namespace Peldevio.ApplicationFramework.Common.Behaviors
{
	public class WindowDragBehavior : Behavior<Window>
	{
		protected override void OnAttached()
		{
			base.OnAttached();
			base.AssociatedObject.MouseDown += OnMouseDown;
		}

		protected override void OnDetaching()
		{
			if (base.AssociatedObject != null)
			{
				base.AssociatedObject.MouseDown -= OnMouseDown;
			}
			base.OnDetaching();
		}

		private void OnMouseDown(object sender, MouseButtonEventArgs e)
		{
			switch (e.ChangedButton)
			{
			case MouseButton.Left:
				break;
			default:
				return;
			}
			// DragMove is called only when the button state matches the catalog value.
			if (e.ButtonState == (MouseButtonState)cw.bay(1))
			{
				base.AssociatedObject.DragMove();
			}
		}
	}
}
