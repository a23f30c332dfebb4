using Peldevio.ApplicationFramework.Tools.Database;

using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Runtime;

namespace Peldevio.ApplicationFramework.Tools.DebugLogger
{
	/// <summary>
	/// Debug logger export dialog.
	/// </summary>
	public class DebugLoggerExportDialog : DatabaseBackupDialog
	{
		/// <summary>
		/// The dialog title.
		/// </summary>
		protected override string DialogTitle
		{
			get
			{
				return Resources.Texts.TextsCF.CopyDebugLog.GetTranslation();
			}
		}

		/// <summary>
		/// The copy database/message message.
		/// </summary>
		protected override string CopyDatabaseMessage
		{
			get
			{
				return Resources.Texts.TextsCF.CopyDebugLog.GetTranslation();
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DebugLoggerExportDialog"/> class.
		/// </summary>
		/// <param name="showCancelButton">If <c>true</c> [show cancel button].</param>
		public DebugLoggerExportDialog(bool showCancelButton)
			: base(showCancelButton, false)
		{
		}
	}
}
