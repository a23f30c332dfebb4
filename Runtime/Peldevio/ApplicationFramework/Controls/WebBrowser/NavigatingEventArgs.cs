/*
 * Cancelable event data with a Uri: CancelEventArgs supplies Cancel, and the public Uri setter
 * lets any holder replace the value after construction.
 */
using System;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Controls.WebBrowser
{
	public class NavigatingEventArgs : CancelEventArgs
	{
		private Uri _uri;
		public NavigatingEventArgs(Uri uri)
		{
			Uri = uri;
		}
		public Uri Uri
		{
			get { return _uri; }
			set
			{
				_uri = value;
			}
		}
	}
}
