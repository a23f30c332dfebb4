using System.Windows;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Common.Graphics.Controls
{
	public partial class RenderableControlHelper
	{
		/// <summary>
		/// The element's template part of that name (or, with no template part, its named element)
		/// as <typeparamref name="T"/>; null when there is none or it is of another type.
		/// </summary>
		private T TryGetObject<T>(FrameworkElement frameworkElement, string name) where T : class
		{
			var control = frameworkElement as Control;
			object part = control != null && control.Template != null ? control.Template.FindName(name, control) : null;
			return (part ?? frameworkElement.FindName(name)) as T;
		}
	}
}
