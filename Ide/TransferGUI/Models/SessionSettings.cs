namespace TransferGUI.Models
{
	/// <summary>
	///     Settings for a user session.
	/// </summary>
	public class SessionSettings
	{
		/// <summary>
		/// IP address to use when the session starts, if one is given.
		/// </summary>
		public string PreSelectedIpAddress { get; set; }
		public bool IsIpAddressManuallyEntered { get; set; }
		public bool ShouldDisableTimeout { get; set; }

		/// <summary>
		/// The path of the session's project (the upload page hands it to the transfer program).
		/// </summary>
		public string ProjectPath { get; set; }
    }
}
