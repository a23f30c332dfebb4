/*
 * Backs an editor for database actions: it builds a control with a database dropdown, a storage
 * location dropdown and a Configure button, and keeps those selections in step with the action's
 * parameters. Assigning Action fills both dropdowns from the stored parameters while their
 * selection events are suppressed. Later user selections write back into the databaseName,
 * groupName, csvPath and csvFileDirectory parameters. Dialog results enter through
 * UpdateAfterDialogClosed, which validates them and copies them into parameters before re-syncing
 * the database selection. Derived classes supply the listed storage items and the Configure
 * handling.
 */
using Core.Api.Actions.Interfaces;
using Peldevio.ApplicationFramework.Common.Converters;
using Peldevio.ApplicationFramework.Common.EncodingsList;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.DatabaseImportExport;
using Peldevio.ApplicationFramework.Controls.DatabaseImportExport.Views;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ViewModels;
using Peldevio.ApplicationFramework.Tools.Database.Export;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors
{
	/// <summary>
	/// Editor for database-related actions
	/// Provides UI controls and methods for initializing, configuring and selecting table names of a database for the action
	/// </summary>
	public abstract partial class DatabaseActionEditorBase : ActionEditorViewModelBase
	{
		#region constants
        /// <summary>
        /// Keys matched against each ActionParameterInfo's ParameterName. The C# names differ from
        /// the stored keys: FileName holds the database name and FolderName holds the group name.
        /// </summary>
        private const string FileName = "databaseName";
		private const string FolderName = "groupName";
		private const string CsvPath = "csvPath";
		private const string CsvFileDirectory = "csvFileDirectory";
		private const string Overwrite = "overwrite";
		private const string DelimitedWithComma = "delimitedWithComma";
		private const string ShowMilliseconds = "showMilliseconds";
		private const string OverwriteOlderFiles = "overwriteOlderFiles";
		private const string GroupByDate = "groupByDate";
		private const string EncodingCodePage = "encodingCodePage";
        private const string ColumnsInOrder = "sortedColumns";
        public const string DatabaseExportActionName = "Database Export";
		public const string ExportRecipeActionName = "Export Recipe";
		public const string ImportRecipeActionName = "Import Recipe";
		#endregion constants

		#region fields

		/// <summary>
		/// Code page of the first entry in the encodings list, read once in the constructor. It
		/// becomes the encodingCodePage default in InitActionParameterValues.
		/// </summary>
		private readonly int defaultEncodingCodePage;
		private DatabaseSelectionBrowseControl databaseImportExportUserControl;
		private readonly EncodingsListManager encodingsListManager;

        /// <summary>
        /// Written only by SetActionParameterInfos. It stays false until a dialog result passes
        /// AreDialogSettingsValid.
        /// </summary>
        private bool isValid;
		#endregion

		#region CTORs
		/// <summary>
		/// Initialize a DatabaseActionEditorBase object, inits the encoding list manager
		/// </summary>
		protected DatabaseActionEditorBase()
		{
			// Runs before encodingsListManager is assigned. It also calls the abstract
			// GetDatabaseTableNames and the virtual SetGroupStyleAndSort, so derived overrides
			// execute before any derived constructor body and must not rely on state set there.
			InitializeComponent();

			encodingsListManager = new EncodingsListManager();

			// load this action editor's default encoding
			var encodingsListEntry = encodingsListManager.EncodingsList.FirstOrDefault();
			defaultEncodingCodePage = encodingsListEntry.Value;
		}

        #endregion CTORs

		/// <summary>
		/// Whether the settings of the last applied dialog were valid
		/// </summary>
		public bool IsValid
		{
			get { return isValid; }
			private set { isValid = value; }
		}

        protected virtual void SetGroupStyleAndSort()
        {
            DialogHelper.SetupGroupStyleAndSort(DatabaseCombobox);
        }

        protected virtual void UpdateActionComboBox()
        {
			// Matching is by ParameterName, and FirstOrDefault takes the first match. A missing
			// parameter or a null value leaves the current selection untouched.
			var name = Action.ActionMethodInfo.ActionParameterInfo.FirstOrDefault(actionParameterInfo => actionParameterInfo.ParameterName == FileName);
			if (name == null || name.Value == null)
	        {
		        return;
	        }

			// set the action's database name/database export name as currently selected item in databaseName combobox
			SetSelectedItem(name.Value.ToString());
        }

		/// <summary>
		/// Update the selection on the Export Location combo-box based on the CsvFileDirectory action parameter
		/// </summary>
		protected virtual void UpdateStorageSelectionActionComboBox()
		{
			// The stored value is compared by its string form against FileDirectory names in
			// SetSelectedLocation. Example: "Storage" selects the entry whose EnumValue is
			// Storage.
			var csvFileDirectory = Action.ActionMethodInfo.ActionParameterInfo.FirstOrDefault(actionParameterInfo => actionParameterInfo.ParameterName == CsvFileDirectory);
			if (csvFileDirectory == null || csvFileDirectory.Value == null)
			{
				return;
			}

			// set the action's export location as currently selected item in exportLocation combobox
			SetSelectedLocation(csvFileDirectory.Value.ToString());
		}

		/// <summary>
		/// The selected value in the datatbase combobox
		/// </summary>
	    protected object SelectedItem
	    {
			get { return databaseImportExportUserControl.DatabaseDropDown.SelectedItem; }
			set { databaseImportExportUserControl.DatabaseDropDown.SelectedItem = value; }
	    }

		/// <summary>
		/// Selected item corresponding to a location on the Export Location combo-box
		/// </summary>
		protected object ExportLocationSelectedItem
		{
			get { return databaseImportExportUserControl.StorageLocationDropDown.SelectedItem; }
			set { databaseImportExportUserControl.StorageLocationDropDown.SelectedItem = value; }
		}

		/// <summary>
		/// The database name combobox
		/// </summary>
		protected ImageTextComboBox DatabaseCombobox => databaseImportExportUserControl.DatabaseDropDown;

		/// <summary>
		/// Creates a new helper on every access, so no state carries over between calls.
		/// </summary>
		private DatabaseActionDialogHelper DialogHelper => new DatabaseActionDialogHelper();

		/// <summary>
        /// Load the UI control and register control events
        /// </summary>
        private void InitializeComponent()
		{
			databaseImportExportUserControl = new DatabaseSelectionBrowseControl();
			databaseImportExportUserControl.DatabaseDropDown.UnselectedText = TextsIde.DatabaseExportSelectDatabaseUnselectedText;
			databaseImportExportUserControl.DatabaseDropDown.ItemsSource = GetDatabaseTableNames().ToList();
			databaseImportExportUserControl.StorageLocationDropDown.UnselectedText = TextsIde.DatabaseExportSelectDatabaseUnselectedText;
			databaseImportExportUserControl.StorageLocationDropDown.ItemsSource = GetExportLocations();

			SetGroupStyleAndSort();
            databaseImportExportUserControl.DatabaseDropDown.SelectionChanged += databaseDropDown_SelectionChanged;
			databaseImportExportUserControl.DatabaseDropDown.DropDownOpened += dropdown_DropDownOpened;
			databaseImportExportUserControl.StorageLocationDropDown.SelectionChanged += OnStorageLocationSelectionChanged;
			databaseImportExportUserControl.StorageLocationDropDown.DropDownOpened += storageLocationDropDown_DropDownOpened;
            databaseImportExportUserControl.ConfigureButton.Click += OnConfigureButtonClick;
		}

		/// <summary>
		/// Gets the storage items listed in the database dropdown
		/// </summary>
		protected abstract IEnumerable<IStorageSourceItemInfo> GetDatabaseTableNames();

		/// <summary>
        /// Event handler for the Configure button click.
        /// Gets the action name of the click event and opens the corressponding configuration dialog
        /// </summary>
        /// <param name="sender">action name intiator</param>
        /// <param name="e"></param>
        protected abstract void OnConfigureButtonClick(object sender, System.Windows.RoutedEventArgs e);

		/// <summary>
		/// Entries come from the ExportLocation enum, but SetSelectedLocation later parses each
		/// EnumValue as a FileDirectory. Every ExportLocation name therefore needs a FileDirectory
		/// member with the same name.
		/// </summary>
		private List<EnumDisplayEntry> GetExportLocations()
		{
			var exportLocationsConverter = new EnumDisplayNameConverter { Type = typeof(ExportLocation) };
			return exportLocationsConverter.DisplayEntries.ToList();
		}

		/// <summary>
		/// Reads the selected database item's folder and assigns it as the folder action parameter
		/// </summary>
	    private void OnDatabaseSelected()
	    {
		    // Anything other than an IStorageSourceItemInfo, including no selection, writes
		    // nothing.
		    var databaseExport = SelectedItem as IStorageSourceItemInfo;
		    if (databaseExport == null)
		    {
			    return;
		    }
		    // compute folder name
			string folderName = databaseExport.CsvFileInRoot ? string.Empty : databaseExport.FolderName;
			SetActionParameter(FolderName, folderName);
	    }

	    protected override IAction Action
		{
			get => base.Action;
			set
			{
				// The base setter runs first, so the lookups below read the new action's
				// parameters. Suppression keeps the programmatic selections made here from being
				// written back as if the user had chosen them.
				base.Action = value;

				databaseImportExportUserControl.DatabaseDropDown.SuppressSelectionChangedEvent = true;
				databaseImportExportUserControl.StorageLocationDropDown.SuppressSelectionChangedEvent = true;
				// Init selects index 0 only when nothing is selected. The Update call then
				// replaces that with the action's stored database, if it has one. Example: items
				// [A, B] with stored name "B" give A first, then B.
				InitDatabaseNameDropDown();
				UpdateActionComboBox();
				// Same two-step pattern as for the database dropdown: first item as a fallback,
				// then the stored csvFileDirectory.
				InitLocationDropDown();
				UpdateStorageSelectionActionComboBox();
				databaseImportExportUserControl.DatabaseDropDown.SuppressSelectionChangedEvent = false;
				databaseImportExportUserControl.StorageLocationDropDown.SuppressSelectionChangedEvent = false;
			}
		}

		#region ActionEditorBase

		/// <summary>
		/// Overrides a method of the base class to return the UI control
		/// </summary>
		public override object Control => databaseImportExportUserControl;

		/// <summary>
		/// Unregister the control events before disposing the editor
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Detaches exactly the five handlers attached in InitializeComponent.
				if (databaseImportExportUserControl != null)
				{
					databaseImportExportUserControl.DatabaseDropDown.SelectionChanged -= databaseDropDown_SelectionChanged;
					databaseImportExportUserControl.StorageLocationDropDown.SelectionChanged -= OnStorageLocationSelectionChanged;
					databaseImportExportUserControl.DatabaseDropDown.DropDownOpened -= dropdown_DropDownOpened;
					databaseImportExportUserControl.StorageLocationDropDown.DropDownOpened -= storageLocationDropDown_DropDownOpened;
					databaseImportExportUserControl.ConfigureButton.Click -= OnConfigureButtonClick;
				}
			}
			base.Dispose(disposing);
        }

        private void dropdown_DropDownOpened(object sender, EventArgs e)
        {
            // The list is rebuilt on every open, so items added since the last open appear. The
            // new list may hold new instances, so the action's stored database is re-applied
            // afterwards with events suppressed.
            databaseImportExportUserControl.DatabaseDropDown.SuppressSelectionChangedEvent = true;
            databaseImportExportUserControl.DatabaseDropDown.ItemsSource = GetDatabaseTableNames().ToList();
            SetGroupStyleAndSort();
            UpdateActionComboBox();
            databaseImportExportUserControl.DatabaseDropDown.SuppressSelectionChangedEvent = false;
        }

        private void storageLocationDropDown_DropDownOpened(object sender, EventArgs e)
		{
			// Rebuilds the location entries and re-applies the stored csvFileDirectory.
			// SetGroupStyleAndSort here acts on the database combobox.
			databaseImportExportUserControl.StorageLocationDropDown.SuppressSelectionChangedEvent = true;
			databaseImportExportUserControl.StorageLocationDropDown.ItemsSource = GetExportLocations().ToList();
			SetGroupStyleAndSort();
			UpdateStorageSelectionActionComboBox();
			databaseImportExportUserControl.StorageLocationDropDown.SuppressSelectionChangedEvent = false;
        }

        private void databaseDropDown_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Without a databaseName parameter on the action, a user selection changes nothing in
            // the action.
            var dbExportNameActionParamInfo = GetActionParameterInfo("databaseName");
            if (dbExportNameActionParamInfo == null)
            {
                return;
            }

            SetActionParameterInfoValue(dbExportNameActionParamInfo);
        }

        private void OnStorageLocationSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			#region OnStorageLocationSelectionChanged
			var csvFileDirectoryParameterInfo = GetActionParameterInfo(CsvFileDirectory);
            // Validates the currently selected database text paired with the literal "groupName".
            // When validation fails, neither the location nor any other parameter is written.
            if (!DialogHelper.AreDialogSettingsValid(SelectedItem?.ToString(), "groupName"))
            {
                return;
            }
            SetExportLocationParameterInfoValue(csvFileDirectoryParameterInfo);

            // The dialog is only constructed, never shown here. Its DataContext passes through
            // UpdateDialogWithActionParameterInfos and then UpdateAfterDialogClosed, so a location
            // change goes through the same validation and parameter writes as a closed dialog.
            var databaseExportActionDialog = new DatabaseExportActionDialog();
            UpdateDialogWithActionParameterInfos(databaseExportActionDialog.DataContext);
            UpdateAfterDialogClosed(databaseExportActionDialog.DataContext);
			#endregion OnStorageLocationSelectionChanged
		}
		#endregion ActionEditorBase

		/// <summary>
        /// Initializes the Database name dropdown
        /// </summary>
        private void InitDatabaseNameDropDown()
        {
            #region  InitDatabaseNameDropDown
            // Acts only when the list has items and nothing is selected. Setting SelectedIndex
            // raises SelectionChanged, which the Action setter has suppressed.
            if (DatabaseCombobox.Items != null && DatabaseCombobox.Items.Count != 0 && databaseImportExportUserControl.DatabaseDropDown.SelectedIndex == -1)
            {
                databaseImportExportUserControl.DatabaseDropDown.SelectedIndex = 0;
                var actionParameterInfo = GetActionParameterInfo("databaseName");
                // Writes the first item's values only when the parameter exists and has no value
                // yet, so a stored choice is never replaced by this fallback.
                if (actionParameterInfo == null || actionParameterInfo.Value != null)
                {
                    return;
                }
                SetActionParameterInfoValue(actionParameterInfo);
            }
            #endregion  InitDatabaseNameDropDown
        }
        /// <summary>
		/// Initialize the export location drop down
		/// </summary>
		private void InitLocationDropDown()
		{
			#region InitLocationDropDown
			// Mirrors InitDatabaseNameDropDown for the storage location list, with the same
			// null-value-only write rule for csvFileDirectory.
			if (databaseImportExportUserControl.StorageLocationDropDown.Items != null &&
			    databaseImportExportUserControl.StorageLocationDropDown.Items.Count != 0 &&
				databaseImportExportUserControl.StorageLocationDropDown.SelectedIndex == -1)
			{
				databaseImportExportUserControl.StorageLocationDropDown.SelectedIndex = 0;
				var actionParameterInfo = GetActionParameterInfo(CsvFileDirectory);
				if (actionParameterInfo == null || actionParameterInfo.Value != null)
				{
					return;
				}
				SetActionParameterInfoValue(actionParameterInfo);
			}
            #endregion InitLocationDropDown
        }
        /// <summary>
        /// Initializes the editor view with the default action parameter values
        /// </summary>
        protected override void InitActionParameterValues()
        {
            #region InitActionParameterValues
			// csvPath is defaulted to its own current value. An action without a csvPath parameter
			// gets no default for it.
			var actionParameterInfo = GetActionParameterInfo(CsvPath);
			if (actionParameterInfo != null)
		    {
				SetDefaultActionParameterIfNotSet(CsvPath, actionParameterInfo.Value, typeof(string));
			}

			// The default export directory is the Storage name as a string, so GetCsvFileDirectory
			// must handle both this string form and the EnumDisplayEntry form written by the
			// location dropdown.
			SetDefaultActionParameterIfNotSet(CsvFileDirectory, FileDirectory.Storage.ToString(), typeof(FileDirectory));

			SetDefaultActionParameterIfNotSet(ExportHeaders, string.Empty);
			SetDefaultActionParameterIfNotSet(ShowMilliseconds, false);
			SetDefaultActionParameterIfNotSet(ReladNameIfOverwriteOlder, true);
			SetDefaultActionParameterIfNotSet(Overwrite, false);
			SetDefaultActionParameterIfNotSet(DataSourceInfoItemId, new CodeGenerationNull());
			SetDefaultActionParameterIfNotSet(ContinueOnError, true);
			SetDefaultActionParameterIfNotSet(DelimitedWithComma, false);
			SetDefaultActionParameterIfNotSet(EncodingCodePage,defaultEncodingCodePage);
			#endregion InitActionParameterValues
		}

		/// <summary>
		/// Sets actionParameterInfos for action properties from the Database Configuration dialog settings
		/// </summary>
		/// <param name="dialogContext"></param>
		protected void UpdateAfterDialogClosed(object dialogContext)
		{
			// A context that is not an IDatabaseAction skips the parameter copy but still re-syncs
			// the database selection below.
			var databaseAction = dialogContext as IDatabaseAction;
			if (databaseAction != null)
			{
				var encodingCodePage = GetActionParameterInfo(EncodingCodePage);
				// The cast expects the stored code page to be a boxed int. The encodings list is
				// updated only when the dialog chose a different code page than the one stored.
				if (encodingCodePage != null && (int)encodingCodePage.Value != databaseAction.EncodingCodePage)
				{
					encodingsListManager.UpdateEncodingsListIfNewEncodingIsChosen(databaseAction.EncodingCodePage);
				}
				SetActionParameterInfos(databaseAction);
			}

			// Re-syncing the combobox must not echo back through the SelectionChanged handlers.
			// OnDatabaseSelected runs after SetActionParameterInfos, so the groupName it writes
			// from the selected item is the final value.
			databaseImportExportUserControl.DatabaseDropDown.SuppressSelectionChangedEvent = true;
			databaseImportExportUserControl.StorageLocationDropDown.SuppressSelectionChangedEvent = true;
			UpdateActionComboBox();
			OnDatabaseSelected();
			databaseImportExportUserControl.DatabaseDropDown.SuppressSelectionChangedEvent = false;
			databaseImportExportUserControl.StorageLocationDropDown.SuppressSelectionChangedEvent = false;
        }

        /// <summary>
        /// Sets the default value for any action parameter
        /// </summary>
        protected virtual void SetDefaultValuesForActionParameters()
        {
        }

        /// <summary>
        /// Copies the selected storage item into parameters: databaseName gets DatabaseName,
        /// groupName gets Name, and csvPath gets the folder, or empty for root files. Parameters
        /// the action lacks are skipped. The virtual defaults hook runs last so derived classes can
        /// adjust the result.
        /// </summary>
        private void SetActionParameterInfoValue(IActionParameterInfo dbExportNameActionParamInfo)
        {
            var storageItem = SelectedItem as IStorageSourceItemInfo;
            if (storageItem == null)
            {
                return;
            }
            dbExportNameActionParamInfo.Value = storageItem.DatabaseName;

            var dbTableNameActionParamInfo = GetActionParameterInfo("groupName");
            if (dbTableNameActionParamInfo != null)
            {
				dbTableNameActionParamInfo.Value = storageItem.Name;
			}

            var csvPathParamInfo = GetActionParameterInfo("csvPath");
            if (csvPathParamInfo != null)
            {
	            csvPathParamInfo.Value = storageItem.CsvFileInRoot ? string.Empty : storageItem.FolderName;
            }
            
			var actionGroupInfo = GetActionParameterInfo("groupName");
			if (actionGroupInfo != null)
			{
				actionGroupInfo.Value = storageItem.Name;
			}

			SetDefaultValuesForActionParameters();
        }

	    /// <summary>
	    /// The EnumDisplayEntry itself, not a string, is stored. From
	    /// OnStorageLocationSelectionChanged, the passed parameter and csvFileDirectory are the
	    /// same entry, so both writes set one value.
	    /// </summary>
	    private void SetExportLocationParameterInfoValue(IActionParameterInfo exportLocationActionParamInfo)
	    {
            var exportLocationObj = ExportLocationSelectedItem;
		    if (exportLocationObj == null)
		    {
				return;
		    }

		    exportLocationActionParamInfo.Value = exportLocationObj;
		    
			var csvFileDirectoryActionParamInfo = GetActionParameterInfo("csvFileDirectory");
		    if (csvFileDirectoryActionParamInfo != null)
		    {
				csvFileDirectoryActionParamInfo.Value = exportLocationObj;
			}

			SetDefaultValuesForActionParameters();
        }

		/// <summary>
		/// Selects the database dropdown item with the given name
		/// </summary>
		/// <param name="databaseExportName"></param>
		protected void SetSelectedItem(string databaseExportName)
		{
            #region SetSelectedItem
            // The cast requires every item to be an IStorageSourceItemInfo. Names are compared
            // with the stored string and the first match wins. Assigning only on a reference
            // change avoids a redundant SelectionChanged.
            foreach (var item in databaseImportExportUserControl.DatabaseDropDown.Items)
            {
                var databaseItem = (IStorageSourceItemInfo)item;
                if (databaseItem.Name == databaseExportName)
                {
                    if (SelectedItem != databaseItem)
                    {
                        SelectedItem = databaseItem;
                    }
                    break;
                }
            }
			#endregion SetSelectedItem
		}

        protected void SetSelectedLocation(string exportLocationName)
		{
			#region SetSelectedLocation
			// Each entry's enum value is converted to a FileDirectory name before comparison.
			// Enum.Parse throws if an entry has no FileDirectory counterpart.
			foreach (var item in databaseImportExportUserControl.StorageLocationDropDown.Items)
			{
				var storageItem = Enum.Parse(typeof(FileDirectory), ((EnumDisplayEntry)item).EnumValue.ToString());
				if (storageItem.ToString() == exportLocationName)
				{
					if (ExportLocationSelectedItem != item)
					{
						ExportLocationSelectedItem = item;
					}
					break;
				}
			}
			#endregion SetSelectedLocation
		}

		/// <summary>
		/// Get the csv file directory stored in the action
		/// </summary>
		/// <returns></returns>
		protected FileDirectory GetCsvFileDirectory()
		{
			// Handles both stored forms. An EnumDisplayEntry is parsed directly, falling back to
			// Storage if parsing fails. A string, such as the InitActionParameterValues default,
			// goes through ExportLocation by name. The value must be non-null, since ToString is
			// called on it.
			var csvFileDestination = GetActionParameterInfoValue(CsvFileDirectory);

			var csvFileDestinationEntry = csvFileDestination as EnumDisplayEntry;
			if (csvFileDestinationEntry != null)
			{
				FileDirectory fileDirectory;

				if (Enum.TryParse(csvFileDestinationEntry.EnumValue.ToString(), out fileDirectory))
				{
					return fileDirectory;
				}

				// defaults to Storage if export file is not selected in the action dialog
				return FileDirectory.Storage;
			}

			var csvDestination = csvFileDestination.ToString();

			// Both parses throw on unknown names. Example: "Storage" becomes
			// ExportLocation.Storage, then FileDirectory.Storage.
			var enumExportLocation = (ExportLocation)Enum.Parse(typeof(ExportLocation), csvDestination);

			return (FileDirectory) Enum.Parse(typeof(FileDirectory), enumExportLocation.ToString());
		}

		protected virtual void SetActionParameterInfos(IDatabaseAction databaseAction)
		{
            #region SetActionParameterInfos
            // An invalid dialog result writes nothing and leaves IsValid false for callers to
            // check.
            IsValid = DialogHelper.AreDialogSettingsValid(databaseAction.DatabaseName, databaseAction.FileName);
			if (!IsValid)
            {
                return;
            }
			SetActionParameter(FileName, databaseAction.DatabaseName);
			SetActionParameter(FolderName, databaseAction.TableName);
			SetActionParameter(CsvFileDirectory, databaseAction.Directory.ToString(), typeof(FileDirectory));
			// csvPath is written twice. The branch below sets its final value: empty for
			// ProjectFiles, otherwise the dialog's CsvPath.
			SetActionParameter(CsvPath, databaseAction.FileName);
			if (databaseAction.Directory == FileDirectory.ProjectFiles)
			{
				SetActionParameter(CsvPath, string.Empty);
			}
			else
			{
				SetActionParameter(CsvPath, databaseAction.CsvPath);
			}
			SetActionParameter(Overwrite, databaseAction.OverWrite);
			SetActionParameter(DelimitedWithComma, databaseAction.DelimitedWithComma);
			SetActionParameter(ShowMilliseconds, databaseAction.ShowMilliseconds);
			SetActionParameter(OverwriteOlderFiles, databaseAction.OverwriteOlderFiles);
			SetActionParameter(GroupByDate, databaseAction.GroupByDate);
			SetActionParameter(EncodingCodePage, databaseAction.EncodingCodePage);
			#endregion SetActionParameterInfos
        }
	}
}
