using System.ComponentModel;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
	/// <summary>
	/// The base class for creating new strategy in keyboard navigation (Enter/Esc/Skip)
	/// </summary>
	public abstract class NavigationStrategy
	{
		/// <summary>
		/// Returns the control that should take focus after the given navigation key is pressed on
		/// currentControl.
		/// </summary>
		public abstract IComponent GetNextControl(IComponent currentControl, Keys key);
	}
}
