namespace Peldevio.ApplicationFramework.Storage.Common
{
	/// <summary>
	/// Specifies the result of the request to verify the storage file.
	/// </summary>
	public enum VerificationResult
	{
		/// <summary>
		/// The verification is Ok.
		/// </summary>
		Ok,

		/// <summary>
		/// The verification is Not Ok.
		/// </summary>
		NotOk,

		/// <summary>
		/// When a locking error occurs.
		/// </summary>
		LockingError,
		/// <summary>The verification is Ok.</summary>
		Done = Ok,
		/// <summary>The verification is Ok.</summary>
		SuccessNoErrors = Ok,
		/// <summary>The verification is Not Ok.</summary>
		Failed = NotOk,
		/// <summary>When a locking error occurs.</summary>
		Locked = LockingError,
		/// <summary>The verification is Ok.</summary>
		Success = Ok,
		/// <summary>The database file could not be read.</summary>
		FileNotFound = NotOk,
		/// <summary>The verification failed for a reason not known.</summary>
		UnknownError = NotOk,
		/// <summary>The verification is Ok.</summary>
		Verified = Ok,
		/// <summary>The verification is Not Ok.</summary>
		Error = NotOk,
		/// <summary>The database is locked by another client.</summary>
		NotAllowed = LockingError,
	}
}
