/*
 * Holds fixed names for a database file and two project folder paths.
 */
namespace Peldevio.ApplicationFramework.Transfer.Interfaces
{
	public class ApplicationConstants
	{
		public const string DatabaseFileName = "Database.sdf";

		/// <summary>
		/// Both paths start and end with a backslash.
		/// </summary>
		public const string FlashDriveProjectPath = @"\FlashDrive\Project\";
		public const string StorageCardProjectPath = @"\Storage Card\Project\";
	}
}
