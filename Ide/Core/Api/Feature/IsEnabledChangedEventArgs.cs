using System;

namespace Core.Api.Feature
{
	/// <summary>
	/// Class holding information regarding a "IsEnabled" change.
	/// </summary>
	public class IsEnabledChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Gets a value indicating whether this instance is enabled.
		/// </summary>
		public bool IsEnabled { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="IsEnabledChangedEventArgs"/> class.
		/// </summary>
		/// <param name="isEnabled">if set to <c>true</c> [is enabled].</param>
		public IsEnabledChangedEventArgs(bool isEnabled)
		{
			// The new state is carried with the event, so handlers do not have to query the
			// feature again.
			IsEnabled = isEnabled;
		}
	}
}
