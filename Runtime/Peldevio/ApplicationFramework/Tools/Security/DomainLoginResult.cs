namespace Peldevio.ApplicationFramework.Tools.Security
{
	/// <summary>
	/// Provides information about a domain user login attempt.
	/// </summary>
	public abstract class DomainLoginResult
	{
		/// <summary>
		/// Both flags are readonly and set only in the constructor, so a result never changes after
		/// creation; the two values are independent and may both be true or both false.
		/// </summary>
		private readonly bool showLocalusrlogin;
		private readonly bool loginsuccesful;

		/// <summary>
		/// Creates an instance of the DomainLoginResult class.
		/// </summary>
		/// <param name="showLocalUserLogin">True if local user login should be allowed.</param>
		/// <param name="loginSuccesful">True if the login was successful.</param>
		public DomainLoginResult(bool showLocalUserLogin, bool loginSuccesful)
		{
			// Stored exactly as passed, with no check against the login flag.
			showLocalusrlogin = showLocalUserLogin;
			loginsuccesful = loginSuccesful;
		}

		/// <summary>
		/// True if local user login should be allowed.
		/// </summary>
		public bool ShowLocalUserLogin
		{
			get { return showLocalusrlogin; }
		}

		/// <summary>
		/// True if the login was successful.
		/// </summary>
		public bool LoginSuccesful
		{
			get { return loginsuccesful; }
		}
	}
}
