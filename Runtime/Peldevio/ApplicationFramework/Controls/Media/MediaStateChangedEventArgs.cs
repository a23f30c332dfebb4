/*
 * Event data that carries one MediaStateCF value, set in the constructor and kept from outside
 * changes by the private setter.
 */
using System;

namespace Peldevio.ApplicationFramework.Controls.Media
{
	public class MediaStateChangedEventArgs : EventArgs
	{
		private MediaStateCF _mediaState;
		public MediaStateChangedEventArgs(MediaStateCF mediaState)
		{
			MediaState = mediaState;
		}

		public MediaStateCF MediaState
		{
			get { return _mediaState; }
			private set
			{
				_mediaState = value;
			}
		}
	}
}
