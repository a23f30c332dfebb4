/*
 * Event data that carries one Uri, fixed at construction by a readonly field and read through Url.
 */
using System;

namespace Peldevio.ApplicationFramework.Controls.WebBrowser
{
    public class NavigatedEventArgs : EventArgs
	{
		private readonly Uri uri; 
		public Uri Url { get { return uri; } }

		public NavigatedEventArgs(Uri uri)
		{
			this.uri = uri;
		}
	}
}
