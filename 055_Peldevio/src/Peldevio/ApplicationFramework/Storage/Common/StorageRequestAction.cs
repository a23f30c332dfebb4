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
		CorruptRequestUpgrade
	}
}
