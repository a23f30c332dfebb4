/*
 * Keeps a flag that tells the idle timer to raise UserIdle, and classifies window message codes as
 * mouse-related for hit detection. The flag starts set, is cleared by Reset and is set again by
 * ForceFireIdleEvent.
 */
using System;

namespace Peldevio.ApplicationFramework.Tools.HardCoded
{
	public class MessageFilter : IMessageHitDetectionService, IIdleNotificationFilteringService
	{
		public bool NeedToFireIdleEvent
		{
			get;
			private set;
		}

		public MessageFilter()
		{
			NeedToFireIdleEvent = true;
		}

		private static bool IsHit(int msg, IntPtr lParam)
		{
			bool result = false;
			// For code 163 the value tested is taken from lParam instead; for example, msg 163
			// with lParam 513 counts as a hit.
			if (msg != 163)
			{
				result = IsMouseMessage(msg);
			}
			else
			{
				result = IsMouseMessage(lParam.ToInt32());
			}
			return result;
		}

		private static bool IsMouseMessage(int msg)
		{
			bool isMouseMessage = false;
			// Hits are 160 to 174 (upper bound exclusive), 512 to 525 inclusive, and the single
			// codes 673, 675 and 677.
			if (msg >= 160 && msg < 175)
			{
				isMouseMessage = true;
			}
			else if (msg >= 512 && msg <= 525)
			{
				isMouseMessage = true;
			}
			else if (msg == 673)
			{
				isMouseMessage = true;
			}
			else if (msg == 675)
			{
				isMouseMessage = true;
			}
			else if (msg == 677)
			{
				isMouseMessage = true;
			}
			return isMouseMessage;
		}

		private void FireIdleEvent()
		{
			NeedToFireIdleEvent = true;
		}

		bool IIdleNotificationFilteringService.NeedToFireIdleEvent
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return NeedToFireIdleEvent;
			}
		}

		void IIdleNotificationFilteringService.Reset()
		{
			NeedToFireIdleEvent = false;
		}

		void IIdleNotificationFilteringService.ForceFireIdleEvent()
		{
			FireIdleEvent();
		}

		bool IMessageHitDetectionService.IsHit(int msg, IntPtr lParam)
		{
			return IsHit(msg, lParam);
		}
	}
}
