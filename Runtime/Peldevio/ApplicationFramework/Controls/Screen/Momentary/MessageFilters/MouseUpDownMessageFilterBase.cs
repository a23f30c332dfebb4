/*
 * Turns left mouse button press and release window messages into OnMouseDown and OnMouseUp events
 * without consuming them. The explicit IMessageFilter method ignores all other messages, wraps the
 * handle, code and parameters of these two in a FilterMessage, and passes it to PreFilterMessage,
 * which raises the matching event if anyone subscribed.
 */
using Peldevio.ApplicationFramework.Common.MessageFilter;
using OpenNETCF.Windows.Forms;
using System;

namespace Peldevio.ApplicationFramework.Controls.Screen.Momentary.MessageFilters
{
	public abstract class MouseUpDownMessageFilterBase : IMessageFilter
	{
		private const int WM_LBUTTONDOWN = 0x0201;
		private const int WM_LBUTTONUP = 0x0202;

		public event EventHandler<FilterMessageEventArgs> OnMouseDown;
		public event EventHandler<FilterMessageEventArgs> OnMouseUp;
		bool IMessageFilter.PreFilterMessage(ref Microsoft.WindowsCE.Forms.Message msg)
		{
			switch (msg.Msg)
			{
				case WM_LBUTTONDOWN:
				case WM_LBUTTONUP:
				{
					return this.PreFilterMessage(new Peldevio.ApplicationFramework.Common.MessageFilter.FilterMessage(msg.HWnd, msg.Msg, msg.WParam, msg.LParam));
				}
				default:
				{
					return false;
				}
			}
		}
		/// <summary>
		/// Virtual, so a subclass can replace dispatch; an override that skips base raises no
		/// events, and its result is returned directly, so true would swallow the click.
		/// </summary>
		protected virtual bool PreFilterMessage(FilterMessage filterMessage)
		{
			switch (filterMessage.Message)
			{
				case WM_LBUTTONDOWN:
				{
					if (this.OnMouseDown != null)
					{
						this.OnMouseDown(this, new FilterMessageEventArgs(filterMessage));
					}
					break;
				}
				case WM_LBUTTONUP:
				{
					if (this.OnMouseUp != null)
					{
						this.OnMouseUp(this, new FilterMessageEventArgs(filterMessage));
					}
					break;
				}
			}
			return false;
		}
	}
}
