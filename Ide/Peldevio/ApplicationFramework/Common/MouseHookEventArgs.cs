using System.Windows.Forms;

using Peldevio.ApplicationFramework.Common;

namespace Peldevio.ApplicationFramework.Common
{
	/// <summary>
	/// Mouse Hook Event Args Inherited from System.Windows.Forms.MouseEventArgs
	/// </summary>
	public class MouseHookEventArgs : MouseEventArgs
	{
		/// <summary>
		/// Defaults to not handled and no button status until a handler or constructor sets them.
		/// </summary>
		private bool IsHandled = false;
		private MouseButtonStatus IsButtonStatus = MouseButtonStatus.None;

		/// <summary>
		/// Return if this event is Handled in Process
		/// </summary>
		public bool Handled { set { IsHandled = value; } get { return IsHandled; } }

		/// <summary>
		/// Return the state of mouse button. Only return
		/// one of None/DoubleClick/DragStart/DragEnd/DragMove.
		/// No mean of the rest enumrated value
		/// </summary>
		public MouseButtonStatus MouseButtonStatus { set { IsButtonStatus = value; } get { return IsButtonStatus; } }

		/// <summary>
		/// Constructor
		/// </summary>
		public MouseHookEventArgs(MouseButtons button, int clicks,
			int x, int y, int delta)
			: base(button, clicks, x, y, delta)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public MouseHookEventArgs(MouseButtons button, int clicks,
			int x, int y, int delta, MouseButtonStatus mouseButtonStatus)
			: this(button, clicks, x, y, delta)
		{
			// The property is set after the base constructor has stored button, clicks, position
			// and delta.
			MouseButtonStatus = mouseButtonStatus;
		}

	}
}
