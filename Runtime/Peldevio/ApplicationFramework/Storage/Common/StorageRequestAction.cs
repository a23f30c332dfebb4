namespace Peldevio.ApplicationFramework.Storage.Common
{
	/// <summary>
	/// Specifies storage request actions
	/// </summary>
	public enum StorageRequestAction
	{
		/// <summary>
		/// Specified request action is 'None'
		/// </summary>
		None,

		/// <summary>
		/// Specified request action is 'Corrupt-Request-Repair'
		/// </summary>
		CorruptRequestRepair,

		/// <summary>
		/// Specifies request action is 'Corrupt-Request-Upgrade'
		/// </summary>
		CorruptRequestUpgrade,

		/// <summary>
		/// The failed request is tried again.
		/// </summary>
		Retry,

		/// <summary>
		/// The failed request is given up.
		/// </summary>
		Abort,

		/// <summary>
		/// The failed request was an insert.
		/// </summary>
		Insert,

		/// <summary>
		/// The corrupt database is repaired from its backup.
		/// </summary>
		RunBackup = CorruptRequestRepair,

		/// <summary>
		/// The database is upgraded.
		/// </summary>
		Upgrade = CorruptRequestUpgrade
	}
}
