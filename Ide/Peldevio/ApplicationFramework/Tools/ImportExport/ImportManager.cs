/*
 * Runs the import of tags, alarms, texts and aliases from files into existing item lists. Each
 * public entry point first calls SetImportParameters, which clears Log and records the current
 * import manager and target type. It then gets a module list (built once and cached), lets the
 * user pick a module, and reads rows as name-to-value dictionaries. The rows are reduced to the
 * selected columns and data-type codes become friendly names; the user may then pick rows before
 * ListManager<T> merges them into the existing items. Merge messages collect in Log and are shown
 * in a result dialog, and the settings fields persist between calls on the same instance.
 */
extern alias logu;

namespace Peldevio.ApplicationFramework.Tools.ImportExport;

using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Settings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Assertion = global::Core.Utilities.Assertion.Assert;
using MergeAction = Peldevio.ApplicationFramework.Interfaces.MergeAction;

public class ImportManager : ImportExportManager, IImportManagerService, IImportService
{
    private static readonly logu::log4net.ILog Logger = logu::log4net.LogManager.GetLogger(typeof(ImportManager));
    /// <summary>
    /// Cached module list, filled on the first read of ImportModules; later reads return this same
    /// list unless the setter replaces it.
    /// </summary>
    private List<IImportModule> importModules;
    /// <summary>
    /// Null until the first SetImportParameters call; while null, the name, creation and title
    /// helpers fall back to plain defaults.
    /// </summary>
    private IImportManager currentImportManager;
    private Type typeToImport;
    private IInformationProgressService informationProgressService;
    private string templateFolder;
    /// <summary>
    /// Supplies the default merge action to ListManager and the settings to ImportViewProvider; the
    /// IImportService overload can replace it with the same object it puts in importTagsSettings.
    /// </summary>
    private IImportSettings defaultImportSettings;
    /// <summary>
    /// Read for the controller index given to each module and passed to ListManager.MergeLists.
    /// </summary>
    private IImportTagsSettings importTagsSettings;

    public ImportManager()
    {
        this.currentImportManager = null;
        this.defaultImportSettings = new ImportSettings();
        this.importTagsSettings = new ImportTagsSettings();
    }

    /// <summary>
    /// Each read runs LookForNewImportModule, which queries the file settings again but returns the
    /// cached list once it exists.
    /// </summary>
    protected List<IImportModule> ImportModules
    {
        get => this.LookForNewImportModule();
        set => this.importModules = value;
    }

    List<IImportModule> IImportManagerService.ImportModules
    {
        get => this.ImportModules;
        set => this.ImportModules = value;
    }

    /// <summary>
    /// Looked up from the service container on first use and kept once a non-null service is found.
    /// </summary>
    private IInformationProgressService InformationProgressService
    {
        get
        {
            if (this.informationProgressService == null)
            {
                this.informationProgressService = Core.Api.Service.ServiceContainerCF.GetService<IInformationProgressService>();
            }

            return this.informationProgressService;
        }
    }

    /// <summary>
    /// True only for a tag import, meaning the current manager's type is DataItemImportInfo; false
    /// before any import parameters are set.
    /// </summary>
    private bool IsImportToTagList
    {
        get
        {
            if (this.currentImportManager != null)
            {
                return this.currentImportManager.Type == typeof(DataItemImportInfo);
            }

            return false;
        }
    }

    /// <summary>
    /// Merges rows the caller has already parsed, with no module or selection dialog, always in
    /// CheckEquality mode and with the default name delegates. The result dialog shows the imported
    /// count, and the total row count is passed as its duplicate figure.
    /// </summary>
    protected ImportResult<T> Import<T>(List<T> existingItems, IList<Dictionary<string, string>> newItems, IImportManager importManager, MergeAction availableMergeOptions)
    {
        this.SetImportParameters(importManager);

        ImportResult<T> importResult = this.MergeWithExistingItems<T>(existingItems, newItems, null, null, null, null, null, ImportMode.CheckEquality, out IList<T> remainingItems, out IList<T> importedItems, out IList<T> deletedItems, false, availableMergeOptions);
        this.ShowResultDialog(importedItems.Count, newItems.Count, null, false);
        return importResult;
    }

    /// <summary>
    /// Interactive import that returns only the merged items, or null when the import dialog is not
    /// confirmed with OK.
    /// </summary>
    protected IList<T> Import<T>(IList<T> listExistingItems, string[] propertiesToImport, IImportManager importManager, GetFullNameDelegate getHashCode, GetShortNameDelegate getShortName, SetShortNameDelegate setShortName, ValidatePropertyDelegate validateProperty, IImportExportOptions importOptions)
    {
        this.SetImportParameters(importManager);

        IImportManagerUI importManagerView = new ImportManagerView();
        importManagerView.ImportModules = this.ImportModules;
        IImportViewProvider importViewProvider = new ImportViewProvider(this.GetWindowTitle(), this.IsImportToTagList, this.defaultImportSettings);

        if (importManagerView.ShowImportDialog(propertiesToImport, importViewProvider, importOptions) != DialogResult.OK)
        {
            return null;
        }

        IList<T> importedProperties;
        int newCount;
        int duplicateCount;
        (importedProperties, newCount, duplicateCount, var isBlockingImport, _, _) = this.ShowDialogAndImport(importManagerView, listExistingItems, importViewProvider, getHashCode, getShortName, setShortName, validateProperty, ImportMode.CheckEquality);

        // ShowDialogAndImport sets this flag only in CheckEquality mode, and it is false on its
        // early returns. So the result dialog is skipped when no module was selected or when the
        // row selection dialog was cancelled.
        if (isBlockingImport)
        {
            this.ShowResultDialog(newCount, duplicateCount, importManagerView);
        }

        return importedProperties;
    }

    /// <summary>
    /// Shows the import dialog when importFileName is null and takes the update mode from the view
    /// provider. Otherwise it imports that file silently in UpdateExisting mode, which skips the
    /// row selection dialog and the merge conflict dialog. No result dialog is shown here; callers
    /// can report through IImportService.ShowImportResults.
    /// </summary>
    protected (IList<T> importedItems, int newCount, int duplicateCount, bool isBlockingImport, IList<T> deletedItems, IList<T> skippedItems) Import<T>(
        IImportManager importManager, 
        IList<T> listExistingItems,
        string[] propertiesToImport,
        string importFileName,
        ValidatePropertyDelegate validateProperty,
        IImportExportOptions importOptions,
        GetFullNameDelegate getFullName,
        GetShortNameDelegate getShortName,
        SetShortNameDelegate setShortName)
    {
        this.SetImportParameters(importManager);

        IImportManagerUI importManagerView = new ImportManagerView();
        importManagerView.ImportModules = this.ImportModules;
        IImportViewProvider importViewProvider = new ImportViewProvider(this.GetWindowTitle(), this.IsImportToTagList, this.defaultImportSettings);
        DialogResult dialogResult;
        ImportMode importEqualityCheckValue;
        if (importFileName == null)
        {
            dialogResult = importManagerView.ShowImportDialog(propertiesToImport, importViewProvider, importOptions);
            importEqualityCheckValue = importViewProvider.UpdateMode;
        }
        else
        {
            dialogResult = importManagerView.SilentImport(propertiesToImport, importFileName);
            importEqualityCheckValue = ImportMode.UpdateExisting;
        }

        // A cancelled dialog or a failed silent import yields nulls and zero counts, never empty
        // lists.
        if (dialogResult != DialogResult.OK)
        {
            return (null, 0, 0, false, null, null);
        }

        return this.ShowDialogAndImport(importManagerView, listExistingItems, importViewProvider, getFullName, getShortName, setShortName, validateProperty, importEqualityCheckValue);
    }

    IList<T> IImportService.Import<T>(IList<T> listExistingItems, string[] propertiesToImport, IImportManager importManager, GetFullNameDelegate getHashCode, GetShortNameDelegate getShortName, SetShortNameDelegate setShortName, ValidatePropertyDelegate validateProperty, IImportExportOptions importOptions)
    {
        return this.Import<T>(listExistingItems, propertiesToImport, importManager, getHashCode, getShortName, setShortName, validateProperty, importOptions);
    }

    (IList<T>, int, int, bool, IList<T>, IList<T>) IImportService.Import<T>(
        IList<T> listExistingItems,
        string[] propertiesToImport,
        IImportManager importManager,
        string importFileName,
        ValidatePropertyDelegate validateProperty,
        IImportTagsSettings importSettings,
        IImportExportOptions importOptions,
        GetFullNameDelegate getFullName,
        GetShortNameDelegate getShortName,
        SetShortNameDelegate setShortName)
    {
        // The supplied settings stay in both fields for later imports on this instance; a null
        // argument keeps whatever was set before.
        if (importSettings != null)
        {
            this.importTagsSettings = importSettings;
            this.defaultImportSettings = importSettings;
        }

        return this.Import<T>(importManager, listExistingItems, propertiesToImport, importFileName, validateProperty, importOptions, getFullName, getShortName, setShortName);
    }

    ImportResult<T> IImportService.Import<T>(List<T> existingItems, IList<Dictionary<string, string>> newItems, IImportManager importManager, MergeAction availableMergeOptions)
    {
        // The rows are copied into an array, which is handed on as the IList parameter.
        return this.Import<T>(existingItems, newItems.ToArray(), importManager, availableMergeOptions);
    }

    IList<Dictionary<string, string>> IImportService.ImportPreviewFromModule(IImportModule importModule)
    {
        return this.ImportPreview(importModule);
    }

    void IImportService.AppendToImportLog(IList<string> messages)
    {
        // Entries added here are lost at the next SetImportParameters call, which clears Log.
        Log.AddRange(messages);
    }

    void IImportService.ShowImportResults(int newCount, int duplicateCount, bool silentImportFailed)
    {
        this.ShowResultDialog(newCount, duplicateCount, null, silentImportFailed);
    }

    /// <summary>
    /// Must run before ImportModules is read, because module creation and the dialog titles depend
    /// on currentImportManager. Clearing Log first makes each result dialog show only this import's
    /// messages.
    /// </summary>
    private void SetImportParameters(IImportManager importManager)
    {
        Log.Clear();
        this.currentImportManager = importManager;
        this.typeToImport = importManager.Type;
    }

    /// <summary>
    /// The message box service is looked up with GetServiceSafe and guarded with ?., so when it is
    /// unavailable the error is only written to the log.
    /// </summary>
    private static void LogError(string file, Exception error)
    {
        Logger.Error(string.Format("Error importing file: {0}", file), error);
        IMessageBoxServiceCF messageBoxServiceCF = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IMessageBoxServiceCF>();
        messageBoxServiceCF?.Show(string.Format(TextsIde.FailedToImportFile, file), TextsIde.ErrorImportingFile, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);
    }

    /// <summary>
    /// Imports a file and returns the fields as a dictionary by using an import module
    /// </summary>
    /// <param name="importModule">The module used when importing </param>
    /// <returns>The preview of the importable data</returns>
    private IList<Dictionary<string, string>> ImportPreview(IImportModule importModule)
    {
        // The returned rows are the module's empty result, or a new empty list after an exception;
        // data-type adjustment runs only when at least one row was read.
        importModule.WindowHandle = System.Windows.WindowExtensions.MainWindowHandle;
        this.UpdateImportModuleControllerIndexSetting(ref importModule);
        if (!this.TryToImportFile(importModule, out var data))
        {
            return data;
        }

        this.AdjustDataTypeValues(data);
        return data;
    }

    /// <summary>
    /// Returns true only when the module produced at least one row. An exception is logged and
    /// yields an empty list, while zero rows show a message box instead; both cases return false.
    /// </summary>
    private bool TryToImportFile(IImportModule importModule, out IList<Dictionary<string, string>> data)
    {
        try
        {
            data = importModule.Import(ImportExportHeaderTypes.SkipFirstLine);
        }
        catch (Exception ex)
        {
            LogError(importModule.FileName, ex);
            data = new List<Dictionary<string, string>>();
            return false;
        }

        if (data.Count != 0)
        {
            // Exit method and use data returned from Import method
            return true;
        }

        // Inform the user that there is nothing to import.
        IMessageBoxService messageBoxService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IMessageBoxService>();
        messageBoxService?.Show(
            string.Format(TextsIde.ImportDialog_NoItemsToImport, importModule.FileName), 
            TextsIde.ImportDialog_APreviewCantBeCreated, 
            PeldevioMessageBoxButtons.OK, 
            PeldevioMessageBoxIcon.Error, 
            PeldevioDialogResult.OK);

        return false;
    }

    /// <summary>
    /// Filters columns rather than importing. A column is dropped from every row when its name,
    /// taken from the first row, does not start with any selected parameter. For example, keys
    /// Name, DataType and Comment with parameters Name and Data remove only Comment. With no
    /// parameters selected, nothing is removed.
    /// </summary>
    private void Import(IImportViewProvider importViewProvider, IList<Dictionary<string, string>> data)
    {
        if (importViewProvider.ParametersToImport.IsNullOrEmpty() || data == null || data.Count == 0)
        {
            return;
        }

        var properties = this.RemoveDuplicates(data[0].Keys.ToList(), importViewProvider.ParametersToImport);

        foreach (Dictionary<string, string> dataSet in data)
        {
            // The query runs over the computed property list, not over the row, so removing keys
            // from dataSet while iterating is allowed.
            var propertiesToRemove = properties.Where(p => dataSet.ContainsKey(p));
            foreach (var property in propertiesToRemove)
            {
                dataSet.Remove(property);
            }
        }
    }

    /// <summary>
    /// Keeps the entries of list that do not start with any entry of nonDuplicates, using an
    /// ordinal, case-sensitive prefix match.
    /// </summary>
    private IList<string> RemoveDuplicates(IList<string> list, IList<string> nonDuplicates)
    {
        return list.Where(item => nonDuplicates.Any(parameter => item.StartsWith(parameter, StringComparison.Ordinal)) == false).ToList();
    }

    private void UpdateImportModuleControllerIndexSetting(ref IImportModule importModule)
    {
        // A controller index of -1 means none is configured, and the module then gets index 1.
        if (this.importTagsSettings.ControllerIndex != -1)
        {
            importModule.ControllerIndex = this.importTagsSettings.ControllerIndex;
        }
        else
        {
            importModule.ControllerIndex = 1;
        }
    }

    /// <summary>
    /// Only DataType values whose first character is a digit are replaced with the helper's
    /// friendly name. Rows with no DataType key or an empty value are left alone, and a conversion
    /// that throws keeps the original text.
    /// </summary>
    private void AdjustDataTypeValues(IList<Dictionary<string, string>> data)
    {
        foreach (Dictionary<string, string> values in data)
        {
            if (!values.TryGetValue(Peldevio.ApplicationFramework.Common.Constants.Tags.DataType, out var dataType))
            {
                continue;
            }

            if (string.IsNullOrEmpty(dataType) == true)
            {
                continue;
            }

            try
            {
                if (char.IsDigit(dataType[0]))
                {
                    values[Peldevio.ApplicationFramework.Common.Constants.Tags.DataType] = BEDATATYPETypeConverterHelper.GetFriendlyNameFromImportDataType(dataType);
                }
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Plugged into ListManager as the object validator; every item gets MergeAction.Undecided and
    /// an empty message.
    /// </summary>
    private MergeAction TagValidate(object item, out string sMessage)
    {
        // Tags are never validated
        sMessage = string.Empty;
        return MergeAction.Undecided;
    }

    /// <summary>
    /// With no current import manager, every name counts as valid.
    /// </summary>
    private bool IsValidName(string name)
    {
        if (this.currentImportManager != null)
        {
            return this.currentImportManager.IsNameValid(name);
        }

        return true;
    }

    /// <summary>
    /// With no current import manager, the object is built with its parameterless constructor
    /// through Activator.
    /// </summary>
    private object CreateObject(Type objectType)
    {
        if (this.currentImportManager != null)
        {
            return this.currentImportManager.CreateObject(objectType);
        }

        return Activator.CreateInstance(objectType);
    }

    /// <summary>
    /// With no current import manager, the name is returned unchanged.
    /// </summary>
    private string ValidateName(string name)
    {
        if (this.currentImportManager != null)
        {
            return this.currentImportManager.GetValidName(name);
        }

        return name;
    }

    /// <summary>
    /// Returns null when the row has no Name key. It is also the default short-name getter, so both
    /// names come from the Name key unless delegates are supplied.
    /// </summary>
    private string DisplayName_GetFullName(ref Dictionary<string, string> properties)
    {
        properties.TryGetValue(Peldevio.ApplicationFramework.Common.Constants.Tags.Name, out string name);
        return name;
    }

    private void DisplayName_SetFullName(ref Dictionary<string, string> properties, string newFullName)
    {
        properties[Peldevio.ApplicationFramework.Common.Constants.Tags.Name] = newFullName;
    }

    /// <summary>
    /// Reads rows from the selected module, or reuses the view provider's ImportedData when a
    /// preview already loaded them. In CheckEquality mode it lets the user choose rows and then
    /// merges them. NewCount is the number of merged items and DuplicateCount the number of rows
    /// considered. An exception is logged, and whatever was set so far is returned.
    /// </summary>
    private (IList<T> ImportedProperties, int NewCount, int DuplicateCount, bool IsBlockingImport, IList<T> deletedItems, IList<T> skippedItems) ShowDialogAndImport<T>(
        IImportManagerUI importManagerView,
        IList<T> listExistingItems,
        IImportViewProvider importViewProvider,
        GetFullNameDelegate getHashCode,
        GetShortNameDelegate getShortName,
        SetShortNameDelegate setShortName,
        ValidatePropertyDelegate validateProperty,
        ImportMode importEqualityCheckValue)
    {
        IImportModule importModule = importManagerView.SelectedImportModule;
        // With no module selected, nothing is read and nulls with zero counts are returned.
        if (importModule == null)
        {
            return (null, 0, 0, false, null, null);
        }

        IList<T> importedProperties = null;
        importModule.WindowHandle = System.Windows.WindowExtensions.MainWindowHandle;
        this.UpdateImportModuleControllerIndexSetting(ref importModule);
        IList<T> deletedItems = new List<T>();
        IList<T> skippedItems = new List<T>();
        IList<T> importedItems = new List<T>();
        IList<Dictionary<string, string>> data = null;
        try
        {
            if (importViewProvider.ImportedData == null)
            {
                data = importModule.Import(ImportExportHeaderTypes.SkipFirstLine);
                // Column filtering applies only to freshly read rows; ImportedData from the
                // provider is used as it stands.
                this.Import(importViewProvider, data);
            }
            else
            {
                data = importViewProvider.ImportedData;
            }

            // Data-type adjustment runs under a progress task, which is disposed in finally even
            // if the conversion throws.
            if (data.Count > 0)
            {
                var adjusting = this.InformationProgressService.BeginTask(TextsIde.AdjustingDataTypes, false);
                try
                {
                    this.AdjustDataTypeValues(data);
                }
                finally
                {
                    if (adjusting != null)
                        adjusting.Dispose();
                }

                if (importEqualityCheckValue == ImportMode.CheckEquality)
                {
                    var importDialog = new SelectImportItemsDialog();
                    string dialogTitle = this.GetSelectDialogTitle();
                    if (dialogTitle != null)
                    {
                        importDialog.Title = dialogTitle;
                    }

                    importDialog.ImportedProperties = data;

                    bool? dialogResult = importDialog.ShowDialog();

                    // Any result other than true, including null, takes the else branch and
                    // returns zero counts with the flag false.
                    if (dialogResult.HasValue && dialogResult == true)
                    {
                        var progress = this.InformationProgressService.BeginTask(TextsIde.UpdatingSelectedItems, false);
                        try
                        {
                            data = importDialog.SelectedItems;
                        }
                        finally
                        {
                            if (progress != null)
                                progress.Dispose();
                        }
                    }
                    else
                    {
                        return (importedProperties, 0, 0, false, deletedItems, skippedItems);
                    }
                    importDialog.Dispose();
                }
            }

            // Module errors are added whether or not any rows remain.
            this.AddErrors(importModule);

            if (data.Count > 0)
            {
                // The out arguments are positional: the local deletedItems receives the merge's
                // remaining items, importedItems its imported items, and skippedItems its deleted
                // items.
                importedProperties = this
                    .MergeWithExistingItems(listExistingItems, data, getHashCode, null, getShortName, setShortName, validateProperty, importEqualityCheckValue, out deletedItems, out importedItems, out skippedItems, true, MergeAction.All).ImportedItems;
            }
            else
            {
                // With no rows left, every existing item is returned in the deleted slot.
                deletedItems = listExistingItems;
            }
        }
        catch (Exception ex)
        {
            LogError(importModule.FileName, ex);
        }

        // If an exception struck before data or importedItems was assigned, the null-conditionals
        // report 0 instead of throwing.
        return (importedProperties,
            importedItems?.Count ?? 0,
            data?.Count ?? 0,
            importEqualityCheckValue == ImportMode.CheckEquality,
            deletedItems, skippedItems);
    }

    /// <summary>
    /// Configures a ListManager&lt;T&gt; and runs one merge. Delegates that are null fall back to
    /// this class's helpers, and both short-name delegates fall back to the Name key. A null
    /// validateProperty leaves ListManager's own validator in place. After the merge, the items not
    /// imported, deleted or skipped are returned as remaining, and the merge log is appended to
    /// Log.
    /// </summary>
    private ImportResult<T> MergeWithExistingItems<T>(
        IList<T> listExistingItems,
        IList <Dictionary<string, string>> listItemsToImport,
        GetFullNameDelegate getFullName,
        SetFullNameDelegate setFullName,
        GetShortNameDelegate getShortName,
        SetShortNameDelegate setShortName,
        ValidatePropertyDelegate validateProperty,
        ImportMode importEqualityCheckValue,
        out IList<T> remainingItems,
        out IList<T> importedItems,
        out IList<T> deletedItems,
        bool clearPropertyValues,
        MergeAction availableMergeOptions)
    {
        var listManager = new ListManager<T>(this.defaultImportSettings.DefaultMergeAction, availableMergeOptions);
        // The conflict dialog is suppressed in UpdateExisting and AppendNew modes, so silent file
        // imports never prompt.
        listManager.ShowMergeConflictDialog = (importEqualityCheckValue != ImportMode.UpdateExisting) && (importEqualityCheckValue != ImportMode.AppendNew);

        listManager.m_GetValidName = this.ValidateName;
        listManager.m_ValidateObject = this.TagValidate;

        listManager.m_IsValidName = this.IsValidName;
        listManager.m_CreateNewObject = this.CreateObject;
        if (getFullName != null)
        {
            listManager.m_GetFullNameFromProperties = getFullName;
        }
        else
        {
            listManager.m_GetFullNameFromProperties = this.DisplayName_GetFullName;
        }

        if (setFullName != null)
        {
            listManager.m_SetFullNameInProperties = setFullName;
        }
        else
        {
            listManager.m_SetFullNameInProperties = this.DisplayName_SetFullName;
        }

        if (getShortName != null)
        {
            listManager.m_GetShortNameFromProperties = getShortName;
        }
        else
        {
            listManager.m_GetShortNameFromProperties = this.DisplayName_GetFullName;
        }

        if (setShortName != null)
        {
            listManager.m_SetShortNameInProperties = setShortName;
        }
        else
        {
            listManager.m_SetShortNameInProperties = this.DisplayName_SetFullName;
        }

        if (validateProperty != null)
        {
            listManager.m_ValidateProperties = validateProperty;
        }

        // True uses ListManager's own clearing method; false uses this class's
        // ClearPropertyValues.
        if (clearPropertyValues == true)
        {
            listManager.m_ClearPropertyValuesDelegate = listManager.ClearPropertyValues;
        }
        else
        {
            listManager.m_ClearPropertyValuesDelegate = ClearPropertyValues;
        }

        // Must be set before MergeLists, which runs in the next statement.
        listManager.TypeToImport = this.typeToImport;
        listManager.MergeLists(listExistingItems, listItemsToImport, importEqualityCheckValue, this.importTagsSettings);
        // Except is set-based with default equality, so repeated entries in the existing list
        // appear at most once among the remaining items.
        remainingItems = listExistingItems.Except(listManager.ImportedItems).Except(listManager.DeletedItems).Except(listManager.SkippedItems).ToList();
        importedItems = listManager.ImportedItems;
        Log.AddRange(listManager.Log.ToArray());
        deletedItems = listManager.DeletedItems;
        return new ImportResult<T>(listManager.ImportedItems, listManager.RemappedNames);
    }

    /// <summary>
    /// Picks the import window title from the current import type; other types, or no manager, get
    /// the generic title.
    /// </summary>
    private string GetWindowTitle()
    {
        if (this.currentImportManager != null)
        {
            if (this.currentImportManager.Type == typeof(DataItemImportInfo))
            {
                return TextsIde.ImportDialog_WindowTitleTags;
            }

            if (this.currentImportManager.Type == typeof(AlarmItemImportExportInfo))
            {
                return TextsIde.ImportDialog_WindowTitleAlarms;
            }

            if (this.currentImportManager.Type == typeof(MessageItemImportExportInfo))
            {
                return TextsIde.ImportDialog_WindowTitleTexts;
            }

            if (this.currentImportManager.Type == typeof(AliasItemImportExportInfo))
            {
                return TextsIde.ImportDialog_WindowTitleAliases;
            }
        }

        return TextsIde.ImportDialog_WindowTitle;
    }

    /// <summary>
    /// Same type mapping as GetWindowTitle but for the row selection dialog, with a generic items
    /// title as the fallback.
    /// </summary>
    private string GetSelectDialogTitle()
    {
        if (this.currentImportManager != null)
        {
            if (this.currentImportManager.Type == typeof(DataItemImportInfo))
            {
                return TextsIde.SelectImportItemsDialog_WindowTitleTags;
            }

            if (this.currentImportManager.Type == typeof(AlarmItemImportExportInfo))
            {
                return TextsIde.SelectImportItemsDialog_WindowTitleAlarms;
            }

            if (this.currentImportManager.Type == typeof(MessageItemImportExportInfo))
            {
                return TextsIde.SelectImportItemsDialog_WindowTitleTexts;
            }

            if (this.currentImportManager.Type == typeof(AliasItemImportExportInfo))
            {
                return TextsIde.SelectImportItemsDialog_WindowTitleAliases;
            }
        }

        return TextsIde.SelectImportItemsDialog_WindowTitleItems;
    }

    /// <summary>
    /// For an IGlobalDataItem, sets its Name property to null and fires an action-changed
    /// notification; First throws if no descriptor is named Name. Any other item is only asserted
    /// to be an IDataItem.
    /// </summary>
    private void ClearPropertyValues(IEnumerable<PropertyDescriptor> properties, object item)
    {
        if (item is IGlobalDataItem)
        {
            properties.First(p => p.Name == Peldevio.ApplicationFramework.Common.Constants.Tags.Name).SetValue(item, null);

            Core.Api.Service.ServiceContainerCF.GetService<IActionService>().FireActionChanged(item);
        }
        else
        {
            Assertion.CastNotNull<IDataItem>(item, "item");
        }
    }

    private void ShowResultDialog(int newCount, int duplicateCount, IImportManagerUI importManagerView = null, bool silentImportFailed = false)
    {
        // Reuses the caller's view when given, so the result appears in the dialog the import
        // started from.
        importManagerView ??= new ImportManagerView();

        if (silentImportFailed)
        {
            importManagerView.ShowImportAbortedInfo(Log.ToArray());
        }
        else
        {
            importManagerView.ShowImportResult(newCount, duplicateCount, Log.ToArray());
        }
    }

    /// <summary>
    /// Name is always required, and DataType is also required for tag imports. One list instance is
    /// shared by all modules. It iterates the field directly, so it only reaches modules already in
    /// the list when it runs.
    /// </summary>
    private void SetRequiredImportProperties()
    {
        IList<string> requiredImportProperties = new List<string>();
        requiredImportProperties.Add(Peldevio.ApplicationFramework.Common.Constants.Tags.Name);

        if (this.currentImportManager != null)
        {
            if (this.currentImportManager.Type == typeof(DataItemImportInfo))
            {
                requiredImportProperties.Add(Peldevio.ApplicationFramework.Common.Constants.Tags.DataType);
            }
        }

        foreach (IImportModule importModule in this.importModules)
        {
            importModule.RequiredImportProperties = requiredImportProperties;
        }
    }

    /// <summary>
    /// The app-data files and the template folder are queried on every call, but the module list is
    /// built only once. The first build adds one Excel and one text module, then one module per
    /// template file for tag imports or when no manager is set yet. Which modules exist therefore
    /// depends on the import type at the first read.
    /// </summary>
    private List<IImportModule> LookForNewImportModule()
    {
        IFileSettingsService fileSettingsService = new FileSettingsTool();
        var files = fileSettingsService.GetAppDataFiles("*." + "txt");
        this.templateFolder = fileSettingsService.ImportTemplateFolder();

        if (this.importModules != null)
        {
            return this.importModules;
        }

        this.importModules = new List<IImportModule>();

        this.importModules.Add(new ExcelImportModule
        {
            DefaultTemplateFolder = this.templateFolder
        });

        this.importModules.Add(new TextImportModule
        {
            DefaultTemplateFolder = this.templateFolder
        });

        // Runs before the template modules are added, so those modules do not receive the required
        // properties here.
        this.SetRequiredImportProperties();

        if (this.currentImportManager != null && this.currentImportManager.Type != typeof(DataItemImportInfo))
        {
            return this.importModules;
        }

        foreach (FileInfo file in files)
        {
            IImportModule importModule;
            // Only an .xls extension gives an Excel module; every other file becomes a text
            // module, described by its file name without extension.
            if (file.Extension == ".xls")
            {
                importModule = new ExcelImportModule();
            }
            else
            {
                importModule = new TextImportModule();
            }

            importModule.Description = Path.GetFileNameWithoutExtension(file.Name);
            importModule.DefaultTemplateFolder = this.templateFolder;
            importModule.TemplateFilePath = file.FullName;
            this.importModules.Add(importModule);
        }

        return this.importModules;
    }
}
