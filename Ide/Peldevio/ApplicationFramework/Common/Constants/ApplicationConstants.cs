using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Common.Constants
{
	#region using statements

	#endregion

	/// <summary>
	/// Desktop specific application constants
	/// </summary>
	public class ApplicationConstants : ApplicationConstantsCF
	{
		#region Fields

		/// <summary>
		/// 800 * 1024 * 1024 = 838860800 bytes.
		/// </summary>
		private const long reservedMemoryInBytes = 838860800; // 800*1024*1024;

		private static FontFamily defaultFontFamily;

		/// <summary>
		/// indicates the safe memory level is 700 MB
		/// </summary>
		public const long SafePrivateBytesLevel = 734003200; // 700*1024*1024;

		#endregion


		#region Properties

		/// <summary>
		/// the font family for all complex controls in designer
		/// </summary>
		public static System.Windows.Media.FontFamily DefaultFontFamily
		{
			get
			{
				// The Tahoma font family is created lazily on first access. The null check is
				// unsynchronised, so concurrent first calls may each create an instance.
				if (defaultFontFamily == null)
				{
					defaultFontFamily = new FontFamily("Tahoma");
				}
				return defaultFontFamily;
			}
		}

		/// <summary>
		/// default font size for complex controls
		/// </summary>
		public static double DefaultFontSize
		{
			// Returns the literal 11 on each call. No font size is stored.
			get { return 11; }
		}

		#endregion

		/// <summary>
		/// Binaries to copy
		/// </summary>
		public struct Binaries
		{
			public const string TransferClientCLI = "TransferClientCLI.dll";
			public const string TransferClient = "TransferClient.exe";
			public const string TransferClientConfig = "TransferSettings.xml";
			public const string TransferClientPdb = "TransferClient.pdb";
			public const string TransferClientLog4Net = "TransferClient.log4Net.config";
			public const string SdCardBackupIniFileName = "ProjectArchive.ini";
			public const string ProjectForWindowsFile = "ProjectForWindows.exe";
			public const string UserlandPackageFile = "app.ulpkg";

			public const string TransferClientCliArgumentsFile = "transferclientcli.args";

			public const string X3TransferClient = "X3TransferClient.exe";
			/// <summary>
			/// This is a single comma-separated list of file names. Readers must split it on
			/// commas, and a name must not contain a comma.
			/// </summary>
			public const string X3TransferClientBinaries = "X3TransferGUI.dll,X3Transfer.dll,Microsoft.Xaml.Behaviors.dll,Newtonsoft.Json.dll,ReduiX.dll,X3TransferClient.exe.config";

			/// <summary>
			/// The folder an export leaves under the target path; no code shows its value.
			/// </summary>
			public const string ExecutionDirectoryName = "ExecutionDirectoryName";

			/// <summary>
			/// The package file of an application: its name with the ending of <see cref="UserlandPackageFile"/>.
			/// </summary>
			public static string GetUserlandPackageFile(string applicationName)
			{
				return applicationName + System.IO.Path.GetExtension(UserlandPackageFile);
			}
		}

		/// <summary>
		/// folders to copy
		/// </summary>
		public struct Folders
		{
			public const string TransferBinaries = "TransferBinaries";
			/// <summary>
			/// A relative path that uses Windows backslash separators.
			/// </summary>
			public const string ApplicationInstallFolder = @"Runtime\dotnet\Applications";
		}

		/// <summary>
		/// The database viewers' shared column settings file; {0} is the folder it is kept in (the
		/// file name the other database viewer reads and writes).
		/// </summary>
		public const string DatabaseViewerUserSettingsFileName = @"{0}\DatabaseViewerColumns.xml";

		/// <summary>
		/// Files an export adds to the publish folder.
		/// </summary>
		public struct Resources
		{
			/// <summary>
			/// The archive of the project source; no code shows its value.
			/// </summary>
			public const string SOURCE_CODE_FILE = "SOURCE_CODE_FILE";
		}

		/// <summary>
		/// The brand whose system generation hides the vNext gaps; no code shows its value.
		/// </summary>
		public const string PUBLIC_BRAND_NAME = "PUBLIC_BRAND_NAME";

		/// <summary>
		/// The brand whose C# conversion uses the .NET Core SDK; no code shows its value.
		/// </summary>
		public const string CEPRO_BRAND_NAME = "CEPRO_BRAND_NAME";

		/// <summary>
		/// Names of the framework's branded assemblies, as type names quote them; no code shows their values.
		/// </summary>
		public struct BrandedFwAssemblies
		{
			public const string COM = "COM";
		}

		/// <summary>
		/// The older designer's key of the tag an animated picture is bound to; no code shows its value.
		/// </summary>
		public const string TagProperty = "TagProperty";
	}
}
