using Peldevio.ApplicationFramework.Interfaces.Storage;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors
{
	/// <summary>
	/// The parameters the editor sets by default that no runtime action reads (named after the
	/// constants), and the filling of the configuration dialog from the action parameters.
	/// </summary>
	public abstract partial class DatabaseActionEditorBase
	{
		private const string ExportHeaders = "exportHeaders";
		private const string ReladNameIfOverwriteOlder = "reladNameIfOverwriteOlder";
		private const string DataSourceInfoItemId = "dataSourceInfoItemId";
		private const string ContinueOnError = "continueOnError";

		/// <summary>
		/// Fills the dialog's settings from the action parameters, the reverse of
		/// <see cref="SetActionParameterInfos"/>; parameters the action lacks leave the settings unchanged.
		/// </summary>
		protected virtual void UpdateDialogWithActionParameterInfos(object dataContext)
		{
			var databaseAction = dataContext as IDatabaseAction;
			if (databaseAction == null)
			{
				return;
			}

			databaseAction.DatabaseName = GetActionParameterInfoValue(FileName) as string ?? databaseAction.DatabaseName;
			databaseAction.TableName = GetActionParameterInfoValue(FolderName) as string ?? databaseAction.TableName;
			if (GetActionParameterInfoValue(CsvFileDirectory) != null)
			{
				databaseAction.Directory = GetCsvFileDirectory();
			}
			databaseAction.CsvPath = GetActionParameterInfoValue(CsvPath) as string ?? databaseAction.CsvPath;
			databaseAction.OverWrite = GetActionParameterInfoValue(Overwrite) as bool? ?? databaseAction.OverWrite;
			databaseAction.DelimitedWithComma = GetActionParameterInfoValue(DelimitedWithComma) as bool? ?? databaseAction.DelimitedWithComma;
			databaseAction.ShowMilliseconds = GetActionParameterInfoValue(ShowMilliseconds) as bool? ?? databaseAction.ShowMilliseconds;
			databaseAction.OverwriteOlderFiles = GetActionParameterInfoValue(OverwriteOlderFiles) as bool? ?? databaseAction.OverwriteOlderFiles;
			databaseAction.GroupByDate = GetActionParameterInfoValue(GroupByDate) as bool? ?? databaseAction.GroupByDate;
			databaseAction.EncodingCodePage = GetActionParameterInfoValue(EncodingCodePage) as int? ?? databaseAction.EncodingCodePage;
		}
	}
}
