/*
 * Turns key press and release window messages into OnKeyDown and OnKeyUp events without consuming
 * them. The explicit IMessageFilter method drops every message except WM_KEYDOWN and WM_KEYUP,
 * copies its handle, code and parameters into a FilterMessage, and passes it to the protected
 * PreFilterMessage, which raises the matching event when it has subscribers.
 */
using Peldevio.ApplicationFramework.Common.MessageFilter;
using OpenNETCF.Windows.Forms;
using System;

namespace Peldevio.ApplicationFramework.Controls.Screen.Momentary.MessageFilters
{
	public abstract class KeyUpDownMessageFilterBase : IMessageFilter
	{
		private const int WM_KEYDOWN = 0x0100;
		private const int WM_KEYUP = 0x0101;

		public event EventHandler<FilterMessageEventArgs> OnKeyDown;
		public event EventHandler<FilterMessageEventArgs> OnKeyUp;
		bool IMessageFilter.PreFilterMessage(ref Microsoft.WindowsCE.Forms.Message msg)
		{
			switch (msg.Msg)
			{
				case WM_KEYDOWN:
				case WM_KEYUP:
				{
					return this.PreFilterMessage(new Peldevio.ApplicationFramework.Common.MessageFilter.FilterMessage(msg.HWnd, msg.Msg, msg.WParam, msg.LParam));
				}
				default:
				{
					return false;
				}
			}
		}
		protected bool PreFilterMessage(FilterMessage filterMessage)
		{
			switch (filterMessage.Message)
			{
				case WM_KEYDOWN:
				{
					if (this.OnKeyDown != null)
					{
						this.OnKeyDown(this, new FilterMessageEventArgs(filterMessage));
					}
					break;
				}
				case WM_KEYUP:
				{
					if (this.OnKeyUp != null)
					{
						this.OnKeyUp(this, new FilterMessageEventArgs(filterMessage));
					}
					break;
				}
			}
			// Always false, so handlers can observe a key message but never stop its delivery to
			// the target control.
			return false;
		}
	}
}
