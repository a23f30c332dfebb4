/*
 * Edits texts, system texts, languages and text IDs in four tabs, each a DevExpress banded grid
 * whose BindingSource points at one shared multi-language server and picks a list through
 * DataMember. Changes to the server's Languages list add, remove or clear per-language string
 * columns in the three text grids, each grid's columns tracked in its own list. Confirmed Name or
 * Index edits save the project, then move action cross references, captions and translations to
 * the new value. Import, export, machine translation and switching text IDs off run through
 * dialogs and container services. Three grid layouts load on first paint and save on dispose.
 */
namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Forms;
    using Peldevio.ApplicationFramework.Common.MultiLanguage;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Controls.Designer;
    using Peldevio.ApplicationFramework.Controls.Grid;
    using Peldevio.ApplicationFramework.Controls.TextIdBrowser;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces.CrossReference;
    using Peldevio.ApplicationFramework.Interfaces.Events;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using Peldevio.ApplicationFramework.Tools.MultiLanguage.CrossReference;
    using Peldevio.ApplicationFramework.Tools.MultiLanguage.Features;
    using Peldevio.ApplicationFramework.Tools.MultiLanguage.Translation;
    using Core.Api.CrossReference;
    using Core.Api.Feature;
    using Core.Api.GlobalReference;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Core.Controls.Api.Attributes;
    using DevExpress.Utils;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.BandedGrid;
    using DevExpress.XtraTab;
    using PropertyChangingEventArgs = Peldevio.ApplicationFramework.Interfaces.Events.PropertyChangingEventArgs;

    /// <summary>
    /// Represents the designer view for languages and translations.
    /// </summary>
    [HelpID("language-and-translation.html")]
    public class MultiLanguageDesignerView : CaptionDesignerViewBase, IErrorFocusable
    {
        #region Fields
        private const string CsvFileFilterTranslations = "Translations.txt";
        /// <summary>
        /// These are used as case labels in UpdateLanguageReferences, which is why they are
        /// constants. "Name" is also the FieldName of languageNameGridColumn and "Index" that of
        /// languageIndexGridColumn, so all of these names have to stay equal to each other.
        /// </summary>
        private const string columnFieldName = "Name";
        private const string columnFieldIndexName = "Index";
        /// <summary>
        /// The three injected services are held as lazy wrappers, and Value is read only where a
        /// service is used: the rename service in RenameLanguage and ChangeLanguageIndex, the
        /// message box service in ConfirmLanguageChange. Elsewhere in this view, services are
        /// fetched straight from ServiceContainerCF at the point of use.
        /// </summary>
        private readonly ILazy<IDesignerViewControlService> designerViewControlService;
        private readonly ILazy<ICrossReferenceRenameService> renameByCrossReferenceService;
        private readonly ILazy<IMessageBoxServiceIde> messageBoxService;
        /// <summary>
        /// One of three per-language column lists, one for each text grid, alongside
        /// textsLanguageColumns and systemTextsLanguageColumns. They hold only the columns
        /// AddLanguage creates and none of the fixed key or default-text columns, so RemoveColumn,
        /// UpdateColumnCaption and ClearLanguageColumns only reach language columns. A language has
        /// a separate column object in each list.
        /// </summary>
        private List<PeldevioGridColumn> textIdsLanguageColumns;
        /// <summary>
        /// The one object behind all four BindingSources, each bound to a different list property
        /// of it through DataMember. Its Languages list is also what GetColumnToRemove,
        /// AddLanguageColumns and CreateNewLanguageProvider read.
        /// </summary>
        private IMultiLanguageServer multiLanguageServer;
        private IMultiLanguageServiceIde multiLanguageService;
        private ITranslationService translationService;
        private List<PeldevioGridColumn> textsLanguageColumns;
        private List<PeldevioGridColumn> systemTextsLanguageColumns;
        private MultiLanguageRootDesigner designer;
        /// <summary>
        /// Controls layout loading only, not unsaved edits; data changes are reported through
        /// SetDirty instead.
        /// </summary>
        private bool dirty = true;
        /// <summary>
        /// Set once the layouts have been saved, so any later Dispose call skips saving them.
        /// </summary>
        private bool disposedValue;
        private ITextIdService textIDService;
        private IFeatureSecurityServiceIde featureSecurityService;
        private IGlobalReferenceService globalReferenceService;
        private ITextIdProjectObserver textIdProjectObserver;
        /// <summary>
        /// Supplies the current project for the text-ID flag and its change event, and is asked to
        /// save the project before references are rewritten or text IDs are switched off.
        /// </summary>
        private IProjectManager projectManager;
        private IContainer components;
        private BindingSource dataSource;
        private XtraTabControl tabControl1;
        private XtraTabPage textsTabPage;
        private XtraTabPage languagesTabPage;
        private PeldevioGridControl textsGridControl;
        private DesignerViewControl textsDesignerView;
        private PeldevioGridControl languagesGridControl;
        private DesignerViewControl languagesDesignerView;
        private BindingSource languagesDataSource;
        private RepositoryItemComboBox cultureComboBoxRepository;
        private RepositoryItemCheckEdit checkEditRepository;
        private PeldevioGridCellSelectionView textsBandedGridView;
        private PeldevioGridColumn textsDesignerGridColumn;
        private PeldevioGridColumn textsObjectGridColumn;
        private PeldevioGridColumn textsPropertyGridColumn;
        private PeldevioGridColumn textsDefaultGridColumn;
        private PeldevioGridCellSelectionView languagesBandedGridView;
        private PeldevioGridColumn languageNameGridColumn;
        private PeldevioGridColumn languageActiveGridColumn;
        private PeldevioGridColumn languageIndexGridColumn;
        private PeldevioGridColumn actionGridColumn;
        private XtraTabPage systemTextsTabPage;
        private PeldevioGridControl systemTextsGridControl;
        private PeldevioGridCellSelectionView systemTextsBandedGridView;
        private PeldevioGridColumn systemTextsDefaultGridColumn;
        private DesignerViewControl systemTextsDesignerView;
        private BindingSource systemResourceItemsDataSource;
        private PeldevioGridColumn keyboardLayoutGridColumn;
        private RepositoryItemComboBox keyboardLayoutComboBoxRepository;
        private PeldevioGridColumn fontGridColumn;
        private RepositoryItemComboBox fontComboBoxRepository;
        private PeldevioGridColumn fontSizeGridColumn;
        private RepositoryItemTextEdit fontSizeTextEditRepository;
        private PeldevioGridColumn wordWrapAdjustGridColumn;
        private XtraTabPage textIdsTabPage;
        private DesignerViewControl textIdsDesignerView;
        private PeldevioGridControl textIdsGridControl;
        private PeldevioGridCellSelectionView textIdsBandedGridView;
        private BindingSource textIdsDataSource;
        private PeldevioGridColumn textIdNumberGridColumn;
        private PeldevioGridColumn textIdDefaultGridColumn;
        private MultiLanguageTextIdBrowserContainerEdit textIdBrowserRepository;
        private GroupBox textIdsGroupBox;
        private CheckBox textIdsEnabledCheckBox;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiLanguageDesignerView" /> class.
        /// </summary>
        public MultiLanguageDesignerView()
            : this(ServiceContainerCF.GetServiceLazy<IDesignerViewControlService>(), ServiceContainerCF.GetServiceLazy<ICrossReferenceRenameService>(), ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiLanguageDesignerView" /> class.
        /// </summary>
        /// <param name="designerViewControlService">The designer view control service.</param>
        /// <param name="renameByCrossReferenceService">The rename by cross reference service.</param>
        /// <param name="messageBoxService">The message box service.</param>
        public MultiLanguageDesignerView(
            ILazy<IDesignerViewControlService> designerViewControlService,
            ILazy<ICrossReferenceRenameService> renameByCrossReferenceService,
            ILazy<IMessageBoxServiceIde> messageBoxService)
        {
            // Every control, column and BindingSource field is created here, so the lines below
            // and every member that touches these fields depend on this call running first.
            this.InitializeComponents();

            // The group box can be injected only after InitializeComponents has created both
            // controls.
            this.textIdsDesignerView.InjectToHomeTab(this.textIdsGroupBox);

            // The injected wrappers are stored after the controls exist; InitializeComponents does
            // not read them.
            this.designerViewControlService = designerViewControlService;
            this.renameByCrossReferenceService = renameByCrossReferenceService;
            this.messageBoxService = messageBoxService;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets the multi language service
        /// </summary>
        public IMultiLanguageServiceIde MultiLanguageService
        {
            get
            {
                // The service is resolved on first use and cached after that.
                if (this.multiLanguageService == null)
                {
                    // If the container returns null, the field stays null and the next access asks
                    // the container again.
                    this.multiLanguageService = ServiceContainerCF.GetService<IMultiLanguageServiceIde>();
                }

                return this.multiLanguageService;
            }
        }

        /// <summary>
        /// Gets the translation service
        /// </summary>
        public ITranslationService TranslationService
        {
            get
            {
                if (this.translationService == null)
                {
                    // Same lazy pattern. CreateNewLanguageProvider reads SpecificCultureInfos from
                    // this service each time the languages grid asks for a new row.
                    this.translationService = ServiceContainerCF.GetService<ITranslationService>();
                }

                return this.translationService;
            }
        }

        /// <summary>
        /// Gets the text id service
        /// </summary>
        public ITextIdService TextIDService
        {
            get
            {
                if (this.textIDService == null)
                {
                    // Same lazy pattern. CreateNewTextIDProvider asks this service for each new
                    // row of the text-ID grid.
                    this.textIDService = ServiceContainerCF.GetService<ITextIdService>();
                }

                return this.textIDService;
            }
        }

        /// <summary>
        /// Gets the designer.
        /// </summary>
        /// <returns>
        /// The designer.
        /// </returns>
        protected virtual MultiLanguageRootDesigner Designer
        {
            get
            {
                if (this.designer == null)
                {
                    // This stays null when the root designer is of another type, and the cast is
                    // retried on the next access.
                    this.designer = this.RootDesigner as MultiLanguageRootDesigner;
                }

                return this.designer;
            }
        }

        private string LanguagesLayoutResourceKey
        {
            get
            {
                // Keys combine the control Name with the view field name, for example
                // "MultiLanguageDesignerView.textsBandedGridView". Changing either one orphans the
                // saved layouts.
                return $"{this.Name}.{nameof(this.languagesBandedGridView)}";
            }
        }

        /// <summary>
        /// Same key format as LanguagesLayoutResourceKey. OnPaint loads and Dispose saves under
        /// this property, so both sides use the same key.
        /// </summary>
        private string TextsLayoutResourceKey
        {
            get
            {
                return $"{this.Name}.{nameof(this.textsBandedGridView)}";
            }
        }

        private string SystemTextsLayoutResourceKey
        {
            get
            {
                return $"{this.Name}.{nameof(this.systemTextsBandedGridView)}";
            }
        }

        /// <summary>
        /// Returns the framework's cached read-only en-US culture on each access. It is the
        /// fallback when texts are translated under the invariant UI culture, and the fixed culture
        /// whenever system texts are translated.
        /// </summary>
        private CultureInfo DefaultCultureInfo
        {
            get
            {
                return CultureInfo.GetCultureInfo("en-US");
            }
        }
        #endregion

        #region Protected Methods

        /// <inheritdoc/>
        protected override void Activate()
        {
            // The base activation runs first, then the keyboard layout list is rebuilt if Close
            // emptied it, and finally the three text lists are reset so their grids re-read the
            // server data. The languages list is not reset here.
            base.Activate();
            this.InitializeKeyboardLayoutComboBox();
            this.ReloadAllLists();
        }

        /// <inheritdoc/>
        protected override void Close()
        {
            base.Close();
            // Emptying the combo here is what makes the next Activate read the keyboard layouts
            // again.
            this.ClearKeyboardLayoutComboBox();
        }

        /// <inheritdoc/>
        protected override void OnPaint(PaintEventArgs e)
        {
            // dirty starts as true, so saved layouts are loaded once, on the first paint. Dispose
            // saves layouts only once dirty is false, so a view that was never painted does not
            // overwrite the stored layouts with default ones.
            if (this.dirty)
            {
                // Prevent paint-events in the dialog loose the layout-changes that are made with the following methods
                this.textsBandedGridView.BeginUpdate();
                this.systemTextsBandedGridView.BeginUpdate();
                this.textsBandedGridView.LoadLayout(this.TextsLayoutResourceKey);
                // Best fit measures at most 100 rows to size a column.
                this.textsBandedGridView.BestFitMaxRowCount = 100;
                this.textsBandedGridView.EndUpdate();
                this.systemTextsBandedGridView.LoadLayout(this.SystemTextsLayoutResourceKey);
                this.systemTextsBandedGridView.BestFitMaxRowCount = 100;
                this.systemTextsBandedGridView.EndUpdate();
                // The languages view is loaded without BeginUpdate/EndUpdate, unlike the two text
                // views.
                this.languagesBandedGridView.LoadLayout(this.LanguagesLayoutResourceKey);
                this.dirty = false;
            }

            // The base paint runs on every call, after the one-time layout load, so the first
            // painted frame already uses the stored layouts.
            base.OnPaint(e);
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            // Persist the layouts of the texts, system texts and languages grid views.
            if (!this.disposedValue && !this.dirty)
            {
                // The flag is set before saving, so a repeated Dispose does not save the layouts
                // again.
                this.disposedValue = true;
                // Each view is saved under the same key it was loaded from in OnPaint. The text-ID
                // view has no key and is neither loaded nor saved.
                this.textsBandedGridView.SaveLayout(this.TextsLayoutResourceKey);
                this.systemTextsBandedGridView.SaveLayout(this.SystemTextsLayoutResourceKey);
                this.languagesBandedGridView.SaveLayout(this.LanguagesLayoutResourceKey);
            }

            if (disposing && this.components != null)
            {
                // The container disposes the BindingSources and grid controls that
                // InitializeComponents created with it.
                this.components.Dispose();

                // Handlers are detached only when disposing and components exist; otherwise the
                // language list keeps its references to this view.
                this.MultiLanguageService.Languages.ItemsPropertyChanging -= this.Languages_ItemsPropertyChanging;
                this.MultiLanguageService.Languages.ListChanged -= this.Languages_ListChanged;

                this.textsBandedGridView.ShowingEditor -= this.TextsBandedGridView_ShowingEditor;
            }

            // The handler is removed only from the project that is loaded at dispose time; with no
            // project loaded, nothing is detached here.
            if (this.projectManager.Project != null)
            {
                this.projectManager.Project.MultiLanguageTextIDsEnabledChanged -= this.Project_MultiLanguageTextIDsEnabledChanged;
            }

            // The observer is disposed on every Dispose call, whatever the value of disposing.
            this.textIdProjectObserver.Dispose();
            // The four help handlers from InitializeContextualHelp are detached before the base
            // class disposes the controls. Removing a handler that was never attached has no
            // effect on a C# event, so this step also holds if help was never set up.
            this.UnInjectHelp();
            base.Dispose(disposing);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Reapplies font column visibility and, when templates are on, adds the font columns and
        /// fills the font list.
        /// </summary>
        private void FontTemplatesEnabled_Changed(object sender, EventArgs e)
        {
            this.UpdateFontTemplateColumns();
        }

        /// <summary>
        /// The view's grid control is cast to PeldevioGridControl, so a view hosted in another grid
        /// type throws an InvalidCastException. When nothing is selected, the is test on a null
        /// object yields false and editing is not restricted.
        /// </summary>
        private bool IsTextIdItemSelected(PeldevioGridCellSelectionView gridView)
        {
            return ((PeldevioGridControl)gridView.GridControl).GetSelectedObject() is ITextIDDesignerResourceItem;
        }

        private void TextsBandedGridView_ShowingEditor(object sender, CancelEventArgs e)
        {
            // A sender that is not a PeldevioGridCellSelectionView gives null here, and the editor
            // is then allowed for every column.
            var gridView = sender as PeldevioGridCellSelectionView;

            // For text-ID items only the default-text column can be edited; the editor is
            // cancelled for every other column.
            if (gridView != null && gridView.FocusedColumn != this.textsDefaultGridColumn && this.IsTextIdItemSelected(gridView))
            {
                e.Cancel = true;
            }
        }

        private void TextIdEnableComponent_IsEnabledChanged(object sender, IsEnabledChangedEventArgs e)
        {
            // Passes the component's new state straight through, unlike the project handler below,
            // which reads the flag back from the project.
            this.EnableDisableButtonsMultiLanguageTextIDSheets(e.IsEnabled);
        }

        private void Project_MultiLanguageTextIDsEnabledChanged(object sender, EventArgs e)
        {
            this.EnableDisableButtonsMultiLanguageTextIDSheets(this.projectManager.Project.IsMultiLanguageTextIDsEnabled);
        }

        /// <summary>
        /// Disabling hides the text-ID grid altogether rather than making it read-only, and
        /// disables the toolbar buttons along with it.
        /// </summary>
        private void EnableDisableButtonsMultiLanguageTextIDSheets(bool isEnabled)
        {
            this.textIdsGridControl.Visible = isEnabled;
            this.textIdsDesignerView.EnableDisableButtons(isEnabled);
            // The checkbox's enabled state depends only on the feature being activated, not on
            // isEnabled. Its checked state mirrors isEnabled.
            this.textIdsEnabledCheckBox.Enabled = this.featureSecurityService.IsActivated<MultiLanguageTextIdEnableCheckboxFeature>();
            this.textIdsEnabledCheckBox.Checked = isEnabled;
        }

        private void InitializeContextualHelp()
        {
            // HelpRequested is the WinForms event raised when the user asks for help, for example
            // with F1. Each tab page gets its own handler, and each handler opens one fixed topic.
            this.systemTextsTabPage.HelpRequested += this.SystemTextsTabPage_HelpRequested;
            this.textIdsTabPage.HelpRequested += this.TextIdsTabPage_HelpRequested;
            this.languagesTabPage.HelpRequested += this.LanguagesTabPage_HelpRequested;
            this.textsTabPage.HelpRequested += this.TextsTabPage_HelpRequested;
        }

        private void UnInjectHelp()
        {
            // The removal order differs from InitializeContextualHelp; each handler is removed
            // independently, so the order has no effect.
            this.systemTextsTabPage.HelpRequested -= this.SystemTextsTabPage_HelpRequested;
            this.textsTabPage.HelpRequested -= this.TextsTabPage_HelpRequested;
            this.textIdsTabPage.HelpRequested -= this.TextIdsTabPage_HelpRequested;
            this.languagesTabPage.HelpRequested -= this.LanguagesTabPage_HelpRequested;
        }

        private void TextsTabPage_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // The topic names do not follow the tab names: the texts tab opens the overview topic,
            // the system texts tab the labels topic and the languages tab the fonts topic.
            this.ShowContextualHelp("MultiLanguageOverview.htm");
        }

        private void SystemTextsTabPage_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            this.ShowContextualHelp("MultiLanguageLabels.htm");
        }

        private void LanguagesTabPage_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            this.ShowContextualHelp("MultiLanguageFonts.htm");
        }

        private void TextIdsTabPage_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            this.ShowContextualHelp("MultiLanguageTextIds.htm");
        }

        private void InitializeDataSource()
        {
            // The server itself is the DataSource and DataMember selects its ResourceItems list.
            // The other three initializers use the same server with different members.
            this.dataSource.DataSource = this.multiLanguageServer;
            this.dataSource.AllowNew = true;
            // New rows of the texts grid become DesignerResourceItem objects.
            this.dataSource.AddingNew += this.DataSource_AddingNew;
            // DataMember is set after AddingNew is hooked, so new grid rows are created by the
            // handler. The same order is used in the other data source initializers.
            this.dataSource.DataMember = "ResourceItems";
        }

        private void InitializeSystemResourceItemsDataSource()
        {
            // GUIDs are stamped on the existing system items before the grid binds to them.
            this.AssignProjectGuidToSystemResourceItems();
            this.systemResourceItemsDataSource.DataSource = this.multiLanguageServer;
            this.systemResourceItemsDataSource.AllowNew = true;
            this.systemResourceItemsDataSource.AddingNew += this.SystemResourceItemsDataSource_AddingNew;
            this.systemResourceItemsDataSource.DataMember = "SystemResourceItems";
        }

        private void AssignProjectGuidToSystemResourceItems()
        {
            // This local lookup, not the projectManager field, supplies the project. Without a
            // service or without an open project the items keep whatever ProjectGuid they already
            // have.
            IProjectManager service = ServiceContainerCF.GetService<IProjectManager>();
            if (service != null && service.Project != null)
            {
                // Each item is cast to IProjectGuid, so an item that does not implement it throws
                // an InvalidCastException and stops the loop, leaving later items unchanged.
                foreach (IResourceItem item in this.multiLanguageServer.SystemResourceItems)
                {
                    ((IProjectGuid)item).ProjectGuid = service.Project.Guid;
                }
            }
        }

        private void InitializeLanguagesDataSource()
        {
            // The languages grid binds through the member name MultiLanguageLabels, while the
            // column handlers read multiLanguageServer.Languages.
            this.languagesDataSource.DataSource = this.multiLanguageServer;
            this.languagesDataSource.AllowNew = true;
            this.languagesDataSource.AddingNew += this.LanguagesDataSource_AddingNew;
            this.languagesDataSource.DataMember = "MultiLanguageLabels";
        }

        private void InitializeTextIdsDataSource()
        {
            // Text-ID rows come from the MultiLanguageMessages member, and new rows are created by
            // the text ID service.
            this.textIdsDataSource.DataSource = this.multiLanguageServer;
            this.textIdsDataSource.AllowNew = true;
            this.textIdsDataSource.AddingNew += this.TextIdsDataSource_AddingNew;
            this.textIdsDataSource.DataMember = "MultiLanguageMessages";
        }

        private void TabControl1_SelectedPageChanged(object sender, TabPageChangedEventArgs e)
        {
            // Switching to the languages tab skips cleanup. Leaving it for any other tab first
            // removes empty languages, then reloads only the list of the tab being shown.
            if (e.Page == this.languagesTabPage)
            {
                return;
            }

            // Empty languages are removed before any reload, so the grid that is shown next is
            // read after that cleanup.
            this.multiLanguageServer.RemoveEmptyLanguages();

            if (e.Page == this.textsTabPage)
            {
                this.ReloadTextList();
            }
            else if (e.Page == this.systemTextsTabPage)
            {
                this.ReloadSystemTextList();
            }
            else if (e.Page == this.textIdsTabPage)
            {
                this.ReloadTextIDList();
            }
        }

        private void ReloadTextList()
        {
            // Passing true tells the BindingSource that metadata changed, so the bound grid
            // re-reads the list's schema as well as its values.
            this.dataSource.ResetBindings(true);
        }

        private void ReloadSystemTextList()
        {
            this.systemResourceItemsDataSource.ResetBindings(true);
        }

        private void ReloadTextIDList()
        {
            this.textIdsDataSource.ResetBindings(true);
        }

        /// <summary>
        /// Resets only the three text lists; the languages list is not part of it.
        /// </summary>
        private void ReloadAllLists()
        {
            this.ReloadTextList();
            this.ReloadSystemTextList();
            this.ReloadTextIDList();
        }

        private void InitializeDataGridView()
        {
            // Each of the four toolbar controls receives the same DesignerBase.
            // InitializeComponents sets their DesignerBase to null, so this call is what supplies
            // the real one.
            this.textsDesignerView.InitializeDataGridView(this.DesignerBase);
            this.systemTextsDesignerView.InitializeDataGridView(this.DesignerBase);
            this.languagesDesignerView.InitializeDataGridView(this.DesignerBase);
            this.textIdsDesignerView.InitializeDataGridView(this.DesignerBase);
        }

        private void FillCultureInfoDropdown()
        {
            // SpecificCultures returns region-specific cultures only, such as de-DE, whose
            // EnglishName is "German (Germany)"; neutral cultures such as de are left out.
            CultureInfo[] cultureInfoCollection = CultureInfo.GetCultures(CultureTypes.SpecificCultures);

            for (var cultureInfoCounter = 0; cultureInfoCounter < cultureInfoCollection.Length; cultureInfoCounter++)
            {
                CultureInfo cultureInfo = cultureInfoCollection[cultureInfoCounter];
                // Only EnglishName is stored, so the Name column of the languages grid holds that
                // display text. Entries are appended to whatever the combo already holds, and its
                // Sorted flag orders them.
                this.cultureComboBoxRepository.Items.Add(cultureInfo.EnglishName);
            }
        }

        private void InitializeKeyboardLayoutComboBox()
        {
            // The list is filled only while it is empty. Close clears it, so the next Activate
            // rebuilds it from the current keyboard layouts.
            if (this.keyboardLayoutComboBoxRepository.Items.Count > 0)
            {
                return;
            }

            // Only the layout Name is stored. The combo is sorted, so the order in which the
            // helper returns layouts does not matter.
            foreach (IKeyboardLayoutInfo keyboardLayout in KeyboardHelperFactory.KeyboardHelper.KeyboardLayouts)
            {
                this.keyboardLayoutComboBoxRepository.Items.Add(keyboardLayout.Name);
            }
        }

        private void ClearKeyboardLayoutComboBox()
        {
            this.keyboardLayoutComboBoxRepository.Items.Clear();
        }

        private void InitializeFontComboBox()
        {
            if (this.fontComboBoxRepository.Items.Count > 0)
            {
                return;
            }

            // The empty first entry lets a font be cleared. The combo is not sorted, so this entry
            // stays first.
            this.fontComboBoxRepository.Items.Add(string.Empty);

            foreach (IFontFamilyListItem systemFont in SystemFontInfo.Fonts)
            {
                // Each font family's string form follows the empty first entry in the order
                // SystemFontInfo lists them.
                this.fontComboBoxRepository.Items.Add(systemFont.FontFamily.ToString());
            }
        }

        /// <summary>
        /// Builds one string column for a language and adds it to both the grid and the tracking
        /// list. FieldName is the language Name, so each cell reads the text stored under that
        /// name, and VisibleIndex equals the current column count, which appends it last: a view
        /// with five columns gets the new one at index 5. The caption comes from
        /// language.ToString().
        /// </summary>
        private void AddLanguage(ILanguageInfo language, List<PeldevioGridColumn> columns, PeldevioGridCellSelectionView gridView)
        {
            var newColumn = new PeldevioGridColumn
            {
                Caption = language.ToString(),
                FieldName = language.Name,
                CustomDataType = "System.String",
                Visible = true,
                VisibleIndex = gridView.Columns.Count,
                FilterMode = ColumnFilterMode.DisplayText
            };

            gridView.Columns.Add(newColumn);
            // The tracking list is what removal, clearing and renaming read later, so the grid and
            // the list have to receive the same column object.
            columns.Add(newColumn);
            // Sorting is set after the column is added to the view.
            newColumn.OptionsColumn.AllowSort = DefaultBoolean.True;
        }

        /// <summary>
        /// Runs once per ItemDeleted notification. The notification does not name a column, so the
        /// column is found by comparing each column's FieldName with the names still present in
        /// Languages.
        /// </summary>
        private PeldevioGridColumn GetColumnToRemove(List<PeldevioGridColumn> columns)
        {
            foreach (PeldevioGridColumn column in columns)
            {
                // The first pass returns a column whose language name no longer exists. If every
                // name still exists, the second pass looks for a duplicate index.
                if (this.multiLanguageServer.Languages.FirstOrDefault(p => p.Name == column.FieldName) == null)
                {
                    return column;
                }
            }

            return this.GetLanguageColumnToRemove(columns);
        }

        private PeldevioGridColumn GetLanguageColumnToRemove(List<PeldevioGridColumn> columns)
        {
            // Holds the indexes already seen among existing languages, in the order of the
            // columns.
            IList<int> index = new List<int>();
            foreach (PeldevioGridColumn column in columns)
            {
                var language = this.multiLanguageServer.Languages.FirstOrDefault(p => p.Name == column.FieldName);
                if (language == null)
                {
                    continue;
                }

                // The first column for an index is kept and a later column with the same index is
                // returned. With columns A (index 1) and B (index 1), B's column is removed.
                if (index.Contains(language.Index))
                {
                    return column;
                }

                index.Add(language.Index);
            }

            // Null means every column maps to a distinct existing language, and the caller then
            // removes nothing.
            return null;
        }

        /// <summary>
        /// String == compares ordinally and case-sensitively, so "German" does not match "german".
        /// The result is null when no column has that FieldName.
        /// </summary>
        private PeldevioGridColumn GetColumnByFieldName(List<PeldevioGridColumn> columns, string fieldName)
        {
            return columns.Where(p => p.FieldName == fieldName).FirstOrDefault();
        }

        /// <summary>
        /// AddLanguage sets the caption from language.ToString(); after a rename or an index change
        /// this method replaces it with the "[index] name" form.
        /// </summary>
        private void UpdateColumnCaption(string oldValue, string newValue, List<PeldevioGridColumn> columns, int languageIndex)
        {
            PeldevioGridColumn column = this.GetColumnByFieldName(columns, oldValue);

            if (column == null)
            {
                return;
            }

            // For language index 2 named "Deutsch", the caption reads "[2] Deutsch".
            column.Caption = string.Format("[{0}] {1}", languageIndex, newValue);

            // FieldName changes only on a rename; an index change passes the same name twice.
            if (oldValue != newValue)
            {
                column.FieldName = newValue;
            }
        }

        private void RemoveColumn(List<PeldevioGridColumn> columns, PeldevioGridCellSelectionView gridView)
        {
            // At most one column is removed per call, which matches one ItemDeleted notification.
            PeldevioGridColumn removeColumn = this.GetColumnToRemove(columns);

            if (removeColumn == null)
            {
                return;
            }

            gridView.Columns.Remove(removeColumn);
            // The column leaves the grid and the tracking list together, so both keep the same set
            // of language columns.
            columns.Remove(removeColumn);
        }

        /// <summary>
        /// Removes every tracked language column of one grid. The grid's fixed columns are not in
        /// the list, so they stay in place.
        /// </summary>
        private void UpdateAllColoumnsToBeRemovedFromGrid(List<PeldevioGridColumn> columnsList, PeldevioGridCellSelectionView bandedGridView)
        {
            foreach (PeldevioGridColumn column in columnsList)
            {
                // The grid and the list are emptied together so that later lookups by FieldName do
                // not find removed columns.
                bandedGridView.Columns.Remove(column);
            }

            // Clear runs after the loop, since changing a list inside its own foreach would throw
            // an InvalidOperationException.
            columnsList.Clear();
        }

        private void AddLanguageColumns(ListChangedEventArgs e)
        {
            // e.NewIndex is the position of the added item in Languages. The same language gets a
            // separate column object in each of the three grids and in each matching list.
            ILanguageInfo newLanguage = this.multiLanguageServer.Languages[e.NewIndex];
            // The add order differs from RemoveLanguageColumns. Each grid and list is handled
            // independently, so the order has no effect on the result.
            this.AddLanguage(newLanguage, this.textIdsLanguageColumns, this.textIdsBandedGridView);
            this.AddLanguage(newLanguage, this.textsLanguageColumns, this.textsBandedGridView);
            this.AddLanguage(newLanguage, this.systemTextsLanguageColumns, this.systemTextsBandedGridView);

            // The project GUID is assigned only when a project is open; otherwise the new language
            // has none.
            IProjectManager projectManager = ServiceContainerCF.GetServiceSafe<IProjectManager>();
            if (projectManager != null && projectManager.Project != null)
            {
                ((IProjectGuid)newLanguage).ProjectGuid = projectManager.Project.Guid;
            }
        }

        private void RemoveLanguageColumns(ListChangedEventArgs e)
        {
            // Each grid removes at most one column, chosen from its own tracking list.
            this.RemoveColumn(this.textsLanguageColumns, this.textsBandedGridView);
            this.RemoveColumn(this.textIdsLanguageColumns, this.textIdsBandedGridView);
            this.RemoveColumn(this.systemTextsLanguageColumns, this.systemTextsBandedGridView);
        }

        private void ClearLanguageColumns(ListChangedEventArgs e)
        {
            // All three grids lose every language column, and all three tracking lists are emptied
            // with them.
            this.UpdateAllColoumnsToBeRemovedFromGrid(this.textsLanguageColumns, this.textsBandedGridView);
            this.UpdateAllColoumnsToBeRemovedFromGrid(this.textIdsLanguageColumns, this.textIdsBandedGridView);
            this.UpdateAllColoumnsToBeRemovedFromGrid(this.systemTextsLanguageColumns, this.systemTextsBandedGridView);
        }

        private void Languages_ItemsPropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            // Only Name and Index changes need confirmation, because only they appear in action
            // names. Other properties change without a prompt.
            if (!(e.PropertyName.Equals(nameof(ILanguageInfo.Name)) || e.PropertyName.Equals(nameof(ILanguageInfo.Index))))
            {
                return;
            }

            // If the user declines, the change is cancelled with CancellationReason.User, so the
            // language keeps its old value and no reference update follows.
            if (!this.ConfirmLanguageChange())
            {
                e.Cancel = true;
                e.CancellationReason = CancellationReason.User;
            }
        }

        private void Languages_ItemChanged(object sender, ExtendedPropertyChangedEventArgs e)
        {
            // The bool result is discarded here, so when saving fails the language keeps its new
            // value while references, captions and translations stay on the old one.
            this.UpdateLanguageReferences(sender, e);
        }

        private void Languages_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Only additions, deletions and resets change columns; item edits, moves and property
            // descriptor changes fall through with no action.
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    this.AddLanguageColumns(e);
                    break;
                case ListChangedType.ItemDeleted:
                    this.RemoveLanguageColumns(e);
                    break;
                case ListChangedType.Reset:
                    // A reset removes every language column from all three grids; nothing is added
                    // back here.
                    this.ClearLanguageColumns(e);
                    break;
            }
        }

        private void DataSource_AddingNew(object sender, AddingNewEventArgs e)
        {
            // Text rows are DesignerResourceItem objects, while system rows below are plain
            // ResourceItem objects.
            e.NewObject = new DesignerResourceItem();
        }

        private void SystemResourceItemsDataSource_AddingNew(object sender, AddingNewEventArgs e)
        {
            e.NewObject = new ResourceItem();
        }

        private void LanguagesDataSource_AddingNew(object sender, AddingNewEventArgs e)
        {
            // The language comes from CreateNewLanguageProvider, which may already have added it
            // through the multi-language service.
            e.NewObject = this.CreateNewLanguageProvider();
        }

        private void TextIdsDataSource_AddingNew(object sender, AddingNewEventArgs e)
        {
            e.NewObject = this.CreateNewTextIDProvider();
        }

        private ILanguageInfo CreateNewLanguageProvider()
        {
            // Cultures are tried in the order the translation service returns them, and a new
            // candidate is built for each one.
            foreach (CultureInfo cultureInfo in TranslationService.SpecificCultureInfos)
            {
                // The first specific culture whose candidate is not already in Languages is added
                // through the service. Contains relies on how LanguageInfo compares equal.
                var languageToAdd = new LanguageInfo(cultureInfo.EnglishName, "New ToDo_izt_language translation");
                if (!this.multiLanguageServer.Languages.Contains(languageToAdd))
                {
                    // The service creates the language from the culture's EnglishName; the
                    // candidate object built above is used only for the Contains test.
                    return this.MultiLanguageService.AddLanguage(cultureInfo.EnglishName);
                }
            }

            // When every culture is taken, the fallback language is returned without being added
            // through the service.
            return new LanguageInfo(TextsIde.MultiLanguageDesignerView_NewLanguage, "New ToDo_izt_language translation");
        }

        private ITextIDResourceItem CreateNewTextIDProvider()
        {
            return this.TextIDService.CreateTextIDResourceItem();
        }

        private void ExportAllTextsCommandButton_Click(object sender, EventArgs e)
        {
            // Each export button passes its grid's item type: texts use LanguageDesignerLabels,
            // system texts LanguageDesignerMessages and text IDs TextID. The import handlers below
            // use the same mapping.
            this.LabelsExport(MultiLanguageResourceItemType.LanguageDesignerLabels);
        }

        private void ExportAllSystemTextsCommandButton_Click(object sender, EventArgs e)
        {
            this.LabelsExport(MultiLanguageResourceItemType.LanguageDesignerMessages);
        }

        private void ExportAllTextIDsCommandButton_Click(object sender, EventArgs e)
        {
            this.LabelsExport(MultiLanguageResourceItemType.TextID);
        }

        private void LabelsExport(MultiLanguageResourceItemType multiLanguageResourceItemType)
        {
            Nullable<bool> result;
            IList<string> m_SelecetdLanGauges;
            char m_SelectedDelimiter;

            var exportDialog = new MultiLanguageExportDialog();
            exportDialog.MakeMainWindowOwner();
            // The dialog starts at the Languages folder below the current directory. Any exception
            // from reading that directory, from the dialog or from Export passes on to the caller
            // of the click handler.
            exportDialog.SelectedPath = Path.Combine(Directory.GetCurrentDirectory(), "Languages");
            // Duplicates are dropped before the list is offered for selection.
            exportDialog.Languages = this.MultiLanguageService.Languages.Distinct().ToList();
            result = exportDialog.ShowDialog();
            // A null dialog result, such as a window closed without choosing, counts as cancel.
            if (result.GetValueOrDefault())
            {
                // Language Names with duplicates removed are passed to the service together with
                // the delimiter character and the export module chosen in the dialog.
                m_SelecetdLanGauges = this.GetTwoLetterIsoCodes(exportDialog.SelectedLanguages);
                m_SelectedDelimiter = this.GetDelimiterCharactor(exportDialog.Delimiter);
                this.MultiLanguageService.Export(exportDialog.SelectedPath, m_SelecetdLanGauges, multiLanguageResourceItemType, m_SelectedDelimiter, exportDialog.SelectedExportModule);
            }
        }

        private char GetDelimiterCharactor(Delimiters delimiter)
        {
            // Only export uses this mapping; import hands the dialog's Delimiter value to Import
            // as it is.
            switch (delimiter)
            {
                case Delimiters.Comma:
                    return ',';
                case Delimiters.Pipe:
                    return '|';
                case Delimiters.SemiColon:
                    return ';';
                default:
                    // Any delimiter not listed here is mapped to a space.
                    return ' ';
            }
        }

        private void ImportAllTextsCommandButton_Click(object sender, EventArgs e)
        {
            this.LabelsImport(MultiLanguageResourceItemType.LanguageDesignerLabels);
        }

        private void ImportAllSystemTextsCommandButton_Click(object sender, EventArgs e)
        {
            this.LabelsImport(MultiLanguageResourceItemType.LanguageDesignerMessages);
        }

        private void ImportAllTextIDsCommandButton_Click(object sender, EventArgs e)
        {
            this.LabelsImport(MultiLanguageResourceItemType.TextID);
        }

        private void TranslateTextsCommandButton_Click(object sender, EventArgs e)
        {
            // CurrentUICulture is the thread's UI culture; a German UI set to de-DE passes de-DE
            // to the translator unchanged.
            CultureInfo currentUICulture = CultureInfo.CurrentUICulture;
            if (currentUICulture.Name == CultureInfo.InvariantCulture.Name)
            {
                // The UI culture is the invariant culture; fall back to the default culture.
                currentUICulture = this.DefaultCultureInfo;
            }

            var translator = new ResourceItemsTranslator();
            // OfType keeps only items that implement IResourceItem, and ToList takes a snapshot of
            // them. The view is marked dirty only when Translate returns true.
            if (translator.Translate(this.textsBandedGridView, this.MultiLanguageService.ResourceItems.OfType<IResourceItem>().ToList(), currentUICulture))
            {
                this.SetDirty();
            }
        }

        private void TranslateSystemTextsCommandButton_Click(object sender, EventArgs e)
        {
            var translator = new ResourceItemsTranslator();
            // System texts are always translated with en-US, whatever the UI culture is.
            if (translator.Translate(this.systemTextsBandedGridView, this.multiLanguageServer.SystemResourceItems.ToList<IResourceItem>(), this.DefaultCultureInfo))
            {
                this.SetDirty();
            }
        }

        /// <summary>
        /// Two handlers report errors: the inner one catches FileFormatException from the dialog,
        /// the import and the reload; the outer one catches every other exception, including one
        /// from creating the dialog and the ArgumentException thrown below. Both report through
        /// IErrorReporterService and show the error, so no exception leaves this method.
        /// </summary>
        private void LabelsImport(MultiLanguageResourceItemType multiLanguageResourceItemType)
        {
            try
            {
                var messageBoxDialog = new MultiLanguageImportDialog(multiLanguageResourceItemType);
                messageBoxDialog.MakeMainWindowOwner();
                try
                {
                    // If the current directory cannot be read, the dialog keeps its own default
                    // path.
                    messageBoxDialog.SelectedPath = Path.Combine(Directory.GetCurrentDirectory(), "Languages");
                }
                catch
                {
                }

                // The grid chosen here is the one whose data updates are batched after a
                // successful import.
                PeldevioGridCellSelectionView gridView;

                switch (multiLanguageResourceItemType)
                {
                    case MultiLanguageResourceItemType.LanguageDesignerLabels:
                        gridView = this.textsBandedGridView;
                        break;
                    case MultiLanguageResourceItemType.LanguageDesignerMessages:
                        // System texts are always imported with FillingEmpty from the
                        // Languages\TextIDs subfolder, and the user cannot pick a strategy.
                        messageBoxDialog.ImportStrategy = MultiLanguageImportStrategy.FillingEmpty;
                        gridView = this.systemTextsBandedGridView;
                        messageBoxDialog.IsStrategySelectionAvailable = false;
                        // This replaces the path set above and lies outside the try that guarded
                        // the first assignment, so a failure here reaches the outer catch.
                        messageBoxDialog.SelectedPath = Path.Combine(Directory.GetCurrentDirectory(), "Languages\\TextIDs");
                        break;
                    case MultiLanguageResourceItemType.TextID:
                        // Text IDs always use OverrideExisting, and the user cannot pick a
                        // strategy.
                        messageBoxDialog.ImportStrategy = MultiLanguageImportStrategy.OverrideExisting;
                        messageBoxDialog.IsStrategySelectionAvailable = false;
                        gridView = this.textIdsBandedGridView;
                        break;
                    default:
                        // Only the three shown types are handled; any other value throws, and the
                        // outer catch reports it.
                        throw new ArgumentException($"The finding of GridView is failed. multiLanguageResourceItemType={multiLanguageResourceItemType}", nameof(multiLanguageResourceItemType));
                }

                try
                {
                    // A null result from the dialog counts as cancel, and nothing is imported or
                    // reloaded.
                    Nullable<bool> result = messageBoxDialog.ShowDialog();
                    if (result.GetValueOrDefault())
                    {
                        IList<string> selectedLanguages = this.GetTwoLetterIsoCodes(messageBoxDialog.SelectedLanguages);
                        // Unlike export, the delimiter goes to the service as the dialog value
                        // itself. The strategy is the one forced above for system texts and text
                        // IDs, or the user's own choice for texts.
                        this.MultiLanguageService.Import(messageBoxDialog.SelectedPath, selectedLanguages, multiLanguageResourceItemType, messageBoxDialog.Delimiter, messageBoxDialog.ImportStrategy, messageBoxDialog.SelectedImportModule);
                        // Reloading all three lists inside a data update of the imported grid
                        // avoids repeated refreshes, and the view is marked dirty only after a
                        // successful import.
                        gridView.BeginDataUpdate();
                        this.ReloadAllLists();
                        gridView.EndDataUpdate();
                        this.SetDirty();
                    }
                }
                catch (FileFormatException ex)
                {
                    ServiceContainerCF.GetService<IErrorReporterService>().ReportAndShow(ex);
                }
            }
            catch (Exception ex)
            {
                ServiceContainerCF.GetService<IErrorReporterService>().ReportAndShow(ex);
            }
        }

        private IList<string> GetTwoLetterIsoCodes(IEnumerable<ILanguageInfo> selectedLanguages)
        {
            // This returns the language Names with duplicates removed.
            return selectedLanguages.Select(p => p.Name).Distinct().ToList();
        }

        /// <summary>
        /// Removes every text-ID cross reference of the text-ID category, each inside its own child
        /// progress task, under a parent task closed in finally. Exceptions are not caught here and
        /// pass to ShowQuestionBoxAndRemvoeBindings and then to the checkbox handler.
        /// </summary>
        private void RemoveBindings()
        {
            // One property binder instance is shared by all removals in the loop.
            IMultiLanguagePropertyBinder propertyBinder = new MultiLanguagePropertyBinder();
            IProgressTask parentTask = null;
            IList<ITextIdCrossReferenceItem> crossReferences = null;
            int counter;
            string taskText;
            try
            {
                IInformationProgressService progressDialog = ServiceContainerCF.GetService<IInformationProgressService>();
                // ToList fixes the set of references and their count before any of them is
                // removed, so the loop and the "of N" progress text work from the same numbers.
                crossReferences = ServiceContainerCF.GetService<ICrossReferenceService>().GetReferences<ITextIdCrossReferenceItem>(TextIdIdentifiers.CategoryName).ToList();
                counter = 1;
                // The counter starts at 1. The parent task shows "1 of N", and each child task
                // shows its own position; with 3 references the children show 1, 2 and 3.
                taskText = string.Format(TextsIde.RemovingTextIds, counter, crossReferences.Count);
                parentTask = progressDialog.BeginTask(taskText, false, null, true);
                foreach (ITextIdCrossReferenceItem item in crossReferences)
                {
                    taskText = string.Format(TextsIde.RemovingTextIds, counter++, crossReferences.Count);
                    // Each reference gets a child progress task that is disposed after its
                    // removal, even if the removal throws.
                    using (IProgressTask childTask = progressDialog.BeginTask(taskText, false, null, true))
                    {
                        item.RemoveReference(this.globalReferenceService, propertyBinder);
                    }
                }
            }
            finally
            {
                // The parent task is closed even if a RemoveReference call throws partway through;
                // references already removed stay removed.
                if (parentTask != null)
                {
                    parentTask.Dispose();
                }
            }
        }

        private bool ShowQuestionBoxAndRemvoeBindings()
        {
            // Button2 (No) is the default, so pressing Enter does not remove any bindings.
            var questionBoxresult =
                ServiceContainerCF.GetService<IMessageBoxServiceIde>()
                     .Show(
                         TextsIde.RemoveTextIdBindingQuestion,
                         TextsIde.Warning,
                         PeldevioMessageBoxButtons.YesNo,
                         PeldevioMessageBoxIcon.Warning,
                         PeldevioMessageBoxDefaultButton.Button2,
                         PeldevioDialogResult.Yes);
            // Any answer other than Yes, including closing the box, returns false without removing
            // anything.
            if (questionBoxresult != PeldevioDialogResult.Yes)
            {
                return false;
            }

            // If RemoveBindings throws, the exception passes through this method and the caller
            // does not change the text-ID flag.
            this.RemoveBindings();
            return true;
        }

        private void SettingsCommandButton_Click(object sender, EventArgs e)
        {
            this.ShowPropertySettings(null);
        }

        private void TextIdsEnabledCheckBox_Click(object sender, EventArgs e)
        {
            // The handler reads the box state after the click. When it reads checked, text IDs
            // are switched on at once and the box stays checked.
            var button = (CheckBox)sender;
            if (button.Checked)
            {
                this.projectManager.Project.IsMultiLanguageTextIDsEnabled = true;
                return;
            }

            // Turning text IDs off requires a saved project first. If saving does not happen,
            // nothing is removed and the box is set back to checked.
            if (!this.projectManager.EnsureProjectSaved(null))
            {
                button.Checked = true;
                return;
            }

            // If the user answers No, the bindings stay, the flag stays on, and the box is set
            // back to checked.
            if (!this.ShowQuestionBoxAndRemvoeBindings())
            {
                button.Checked = true;
                return;
            }

            // The flag is cleared only after the project was saved and every binding was removed.
            this.projectManager.Project.IsMultiLanguageTextIDsEnabled = false;
            button.Checked = false;
        }

        private void InitializeWordWrapAdjustColumn()
        {
            // The feature service is fetched from the container here rather than read from the
            // featureSecurityService field.
            if (ServiceContainerCF.GetService<IFeatureSecurityServiceIde>().IsActivated<WordWrapAdjustFeature>())
            {
                // The word-wrap column exists only when its feature is activated; it is never
                // added later.
                this.languagesBandedGridView.Columns.Add(this.wordWrapAdjustGridColumn);
            }
        }

        private void UpdateFontTemplateColumns()
        {
            // Font columns are hidden while font templates are off but are never removed. The
            // Contains check adds them only once.
            this.fontGridColumn.Visible = this.multiLanguageServer.FontTemplatesEnabled;
            this.fontSizeGridColumn.Visible = this.multiLanguageServer.FontTemplatesEnabled;
            if (this.multiLanguageServer.FontTemplatesEnabled)
            {
                this.AddFontTemplateColumns();
                // The font list is filled the first time templates are on and stays filled,
                // because Close does not clear it.
                this.InitializeFontComboBox();
            }
        }

        private void AddFontTemplateColumns()
        {
            // Both font columns are always added together, so checking one is enough to know
            // whether both are present.
            if (this.languagesBandedGridView.Columns.Contains(this.fontGridColumn))
            {
                return;
            }

            this.languagesBandedGridView.Columns.Add(this.fontGridColumn);
            this.languagesBandedGridView.Columns.Add(this.fontSizeGridColumn);
        }

        private bool UpdateLanguageReferences(object sender, ExtendedPropertyChangedEventArgs e)
        {
            // References are rewritten only against a saved project. A dirty project is saved
            // first; if saving does not succeed, false is returned and no reference, column or
            // translation is touched.
            if (this.projectManager.IsProjectDirty && !this.projectManager.SaveProject(null))
            {
                return false;
            }

            var language = sender as ILanguageInfo;
            switch (e.PropertyName)
            {
                // The case labels use the constants "Name" and "Index". They must stay equal to
                // the ILanguageInfo property names that Languages_ItemsPropertyChanging checks, or
                // confirmed changes would not reach this switch.
                case columnFieldName:
                    // Old and new values are turned into strings; for the Index case
                    // ChangeLanguageIndex converts the new one back to an int.
                    this.RenameLanguage(e.OldValue.ToString(), e.NewValue.ToString(), language);
                    break;
                case columnFieldIndexName:
                    this.ChangeLanguageIndex(e.OldValue.ToString(), e.NewValue.ToString(), language);
                    break;
            }

            // True is also returned for property names other than Name and Index, which change
            // nothing here.
            return true;
        }

        private bool RenameLanguage(string oldName, string newName, ILanguageInfo language)
        {
            string oldActionName = string.Format("{0}.{1}", language?.Index, oldName);
            string newActionName = string.Format("{0}.{1}", language?.Index, newName);

            // Action names are built as "<index>.<name>"; for index 2 renamed from "German" to
            // "Deutsch" they are "2.German" and "2.Deutsch". If the service reports that no update
            // is needed, nothing else changes: columns and translations keep the old name and
            // false is returned.
            if (!this.renameByCrossReferenceService.Value.NameShouldBeUpdated<IActionCrossReferenceItem>(oldActionName, null, LanguageActionIdentifiers.CategoryName))
            {
                return false;
            }

            // Cross references are renamed first. After that the grid columns and the stored
            // translations are moved to the new name, so the column FieldName matches the language
            // name that the translations are stored under.
            this.renameByCrossReferenceService.Value.UpdateNameByCrossReferences<IActionCrossReferenceItem>(oldActionName, newActionName, null, LanguageActionIdentifiers.CategoryName);

            // Language columns are found by FieldName, which holds the old name at this point.
            // Each of the three grids keeps its own column list, so each one is updated.
            this.UpdateColumnCaption(oldName, newName, this.textIdsLanguageColumns, language.Index);
            this.UpdateColumnCaption(oldName, newName, this.systemTextsLanguageColumns, language.Index);
            this.UpdateColumnCaption(oldName, newName, this.textsLanguageColumns, language.Index);
            // Translations are moved only after the columns are renamed. Doing it the other way
            // round would leave columns bound to a name that no longer holds any data.
            this.MultiLanguageService.ChangeLanguageOfTranslations(oldName, newName);
            return true;
        }

        private bool ChangeLanguageIndex(string oldIndex, string newIndex, ILanguageInfo language)
        {
            // The name stays the same and only the prefix changes; moving "German" from index 1 to
            // 3 turns "1.German" into "3.German".
            string oldActionName = string.Concat(oldIndex, ".", language?.Name);
            string newActionName = string.Concat(newIndex, ".", language?.Name);
            // This conversion runs before any rename. A non-numeric value throws here and leaves
            // cross references and captions unchanged.
            int index = Convert.ToInt32(newIndex);

            // The service decides from the old action name whether any reference needs updating;
            // when it says no, the captions keep the old index as well and false is returned.
            if (!this.renameByCrossReferenceService.Value.NameShouldBeUpdated<IActionCrossReferenceItem>(oldActionName, null, LanguageActionIdentifiers.CategoryName))
            {
                return false;
            }

            this.renameByCrossReferenceService.Value.UpdateNameByCrossReferences<IActionCrossReferenceItem>(oldActionName, newActionName, null, LanguageActionIdentifiers.CategoryName);

            // The old and new field names are the same, so only the "[index] name" caption
            // changes.
            this.UpdateColumnCaption(language.Name, language.Name, this.textsLanguageColumns, index);
            this.UpdateColumnCaption(language.Name, language.Name, this.textIdsLanguageColumns, index);
            this.UpdateColumnCaption(language.Name, language.Name, this.systemTextsLanguageColumns, index);
            return true;
        }

        private bool ConfirmLanguageChange()
        {
            // The message joins the two texts with a blank line between them.
            string message = TextsIde.LanguageChangeNeedsReferenceUpdate + Environment.NewLine + Environment.NewLine + TextsIde.ToCompleteThisActionProjectNeedsToBeSavedDoYouWishToProceed;
            // Yes returns true; any other answer returns false, and
            // Languages_ItemsPropertyChanging then cancels the edit.
            return this.messageBoxService.Value.Show(
                message ?? TextsIde.ToCompleteThisActionProjectNeedsToBeSavedDoYouWishToProceed,
                TextsIde.SaveProject,
                PeldevioMessageBoxButtons.YesNo,
                PeldevioMessageBoxIcon.Question,
                PeldevioDialogResult.Yes) == PeldevioDialogResult.Yes;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Focuses the specified instance path.
        /// </summary>
        /// <remarks>
        /// Selects the languages tab and focuses the language with the specified name.
        /// </remarks>
        /// <param name="key">The key.</param>
        void IErrorFocusable.Focus(string key)
        {
            this.tabControl1.SelectedTabPage = this.languagesTabPage;
            // The grid is initialized so that rows exist before the search. The first row is
            // focused first, so it stays focused when the key is not found.
            this.languagesGridControl.ForceInitialize();
            this.languagesBandedGridView.ClearSelection();
            this.languagesBandedGridView.FocusedColumn = null;
            // GetRowHandle(0) gives the handle of the first visible row, which is focused before
            // the search and used as its start.
            this.languagesBandedGridView.SelectAndFocusRow(this.languagesBandedGridView.GetRowHandle(0));

            // The search matches the key against the language name column, starting at the first
            // row.
            int rowHandle = this.languagesBandedGridView.LocateByValue(
                this.languagesBandedGridView.GetRowHandle(0),
                this.languageNameGridColumn,
                key);
            if (rowHandle == GridControl.InvalidRowHandle)
            {
                return;
            }

            this.languagesBandedGridView.SelectAndFocusRow(rowHandle);
            // The column is set after the row, so the name cell of the found language holds the
            // focus.
            this.languagesBandedGridView.FocusedColumn = this.languageNameGridColumn;
        }
        #endregion

        /// <summary>
        /// Initializes the components.
        /// </summary>
        private void InitializeComponents()
        {
            // The container owns the BindingSources and grid controls created with it, and
            // Dispose(true) disposes them through it.
            this.components = new System.ComponentModel.Container();
            // ApplyResources later copies the stored properties of each named object, such as
            // captions, sizes and positions, from this type's resources.
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultiLanguageDesignerView));
            // This single condition greys out unused rows in the texts grid; its settings are
            // filled in further below.
            StyleFormatCondition styleFormatCondition1 = new StyleFormatCondition();
            // The Action column belongs to the texts view and is the column the format condition
            // tests.
            this.actionGridColumn = new PeldevioGridColumn();
            this.dataSource = new BindingSource(this.components);
            this.tabControl1 = new XtraTabControl();
            this.textsTabPage = new XtraTabPage();
            this.textsGridControl = new PeldevioGridControl(this.components);
            this.textsBandedGridView = new PeldevioGridCellSelectionView();
            this.textsDesignerGridColumn = new PeldevioGridColumn();
            this.textsObjectGridColumn = new PeldevioGridColumn();
            this.textsPropertyGridColumn = new PeldevioGridColumn();
            this.textsDefaultGridColumn = new PeldevioGridColumn();
            this.textsDesignerView = new DesignerViewControl(
                nameof(this.textsDesignerView),
                control =>
                {
                    control.ShowImportExportButtons = true;
                    control.ShowExtraButton = true;
                    control.FilteringActivatedColumns = new string[0];
                    control.ShowFilterText = true;
                });
            this.systemTextsTabPage = new XtraTabPage();
            this.systemTextsGridControl = new PeldevioGridControl(this.components);
            this.systemResourceItemsDataSource = new BindingSource(this.components);
            this.systemTextsBandedGridView = new PeldevioGridCellSelectionView();
            this.systemTextsDefaultGridColumn = new PeldevioGridColumn();
            // Created with the parameterless constructor; its filter settings are set as
            // properties further below instead of through a configuration lambda.
            this.systemTextsDesignerView = new DesignerViewControl();
            this.languagesTabPage = new XtraTabPage();
            this.languagesGridControl = new PeldevioGridControl(this.components);
            this.languagesDataSource = new BindingSource(this.components);
            this.languagesBandedGridView = new PeldevioGridCellSelectionView();
            this.languageIndexGridColumn = new PeldevioGridColumn();
            this.languageNameGridColumn = new PeldevioGridColumn();
            this.cultureComboBoxRepository = new RepositoryItemComboBox();
            this.languageActiveGridColumn = new PeldevioGridColumn();
            this.checkEditRepository = new RepositoryItemCheckEdit();
            this.keyboardLayoutGridColumn = new PeldevioGridColumn();
            this.keyboardLayoutComboBoxRepository = new RepositoryItemComboBox();
            this.fontGridColumn = new PeldevioGridColumn();
            this.fontComboBoxRepository = new RepositoryItemComboBox();
            this.fontSizeGridColumn = new PeldevioGridColumn();
            this.fontSizeTextEditRepository = new RepositoryItemTextEdit();
            this.languagesDesignerView = new DesignerViewControl(
                nameof(this.languagesDesignerView),
                control =>
                {
                    control.ShowSettingsButton = true;
                    control.ShowFilterText = true;
                    // These strings must match the FieldNames of the languages columns, or those
                    // columns cannot be filtered.
                    control.FilteringActivatedColumns = new string[] { "Index", "Name", "KeyboardLayout", "FontName" };
                });
            this.wordWrapAdjustGridColumn = new PeldevioGridColumn();
            this.textIdsTabPage = new XtraTabPage();
            this.textIdsGroupBox = new GroupBox();
            this.textIdsEnabledCheckBox = new CheckBox();
            this.textIdsGridControl = new PeldevioGridControl(this.components);
            this.textIdsDataSource = new BindingSource(this.components);
            this.textIdsBandedGridView = new PeldevioGridCellSelectionView();
            this.textIdNumberGridColumn = new PeldevioGridColumn();
            this.textIdBrowserRepository = new MultiLanguageTextIdBrowserContainerEdit();
            this.textIdDefaultGridColumn = new PeldevioGridColumn();
            this.textIdsDesignerView = new DesignerViewControl(
                nameof(this.textIdsDesignerView),
                control =>
                {
                    control.ShowImportExportButtons = true;
                    control.ShowFilterText = true;
                    control.FilteringActivatedColumns = new string[0];
                });
            ((ISupportInitialize)this.dataSource).BeginInit();
            ((ISupportInitialize)this.tabControl1).BeginInit();
            // Layout is suspended and BeginInit is called on every grid part before any property
            // is set; EndInit and ResumeLayout at the end then let the controls apply their
            // settings as one batch.
            this.tabControl1.SuspendLayout();
            this.textsTabPage.SuspendLayout();
            ((ISupportInitialize)this.textsGridControl).BeginInit();
            ((ISupportInitialize)this.textsBandedGridView).BeginInit();
            this.systemTextsTabPage.SuspendLayout();
            ((ISupportInitialize)this.systemTextsGridControl).BeginInit();
            ((ISupportInitialize)this.systemResourceItemsDataSource).BeginInit();
            ((ISupportInitialize)this.systemTextsBandedGridView).BeginInit();
            this.languagesTabPage.SuspendLayout();
            ((ISupportInitialize)this.languagesGridControl).BeginInit();
            ((ISupportInitialize)this.languagesDataSource).BeginInit();
            ((ISupportInitialize)this.languagesBandedGridView).BeginInit();
            ((ISupportInitialize)this.cultureComboBoxRepository).BeginInit();
            ((ISupportInitialize)this.checkEditRepository).BeginInit();
            ((ISupportInitialize)this.keyboardLayoutComboBoxRepository).BeginInit();
            ((ISupportInitialize)this.fontComboBoxRepository).BeginInit();
            ((ISupportInitialize)this.fontSizeTextEditRepository).BeginInit();
            this.textIdsTabPage.SuspendLayout();
            this.textIdsGroupBox.SuspendLayout();
            ((ISupportInitialize)this.textIdsGridControl).BeginInit();
            ((ISupportInitialize)this.textIdsDataSource).BeginInit();
            ((ISupportInitialize)this.textIdsBandedGridView).BeginInit();
            ((ISupportInitialize)this.textIdBrowserRepository).BeginInit();
            this.SuspendLayout();
            this.AutoScaleMode = AutoScaleMode.Font;
            // WinForms scales by the ratio of CurrentAutoScaleDimensions to AutoScaleDimensions,
            // so setting one to the other makes that ratio 1 at this point.
            this.AutoScaleDimensions = this.CurrentAutoScaleDimensions;
            // 
            // actionGridColumn
            // 
            resources.ApplyResources(this.actionGridColumn, "actionGridColumn");
            this.actionGridColumn.CustomDataType = null;
            this.actionGridColumn.FieldName = "Action";
            this.actionGridColumn.Name = "actionGridColumn";
            // The Action column is read-only; it feeds the format condition and the display only.
            this.actionGridColumn.OptionsColumn.AllowEdit = false;
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedTabPage = this.textsTabPage;
            // Tabs appear in the order texts, system texts, languages, text IDs, and the texts tab
            // is selected first.
            this.tabControl1.TabPages.AddRange(new XtraTabPage[] {
            this.textsTabPage,
            this.systemTextsTabPage,
            this.languagesTabPage,
            this.textIdsTabPage});
            // 
            // textsTabPage
            // 
            this.textsTabPage.Controls.Add(this.textsGridControl);
            this.textsTabPage.Controls.Add(this.textsDesignerView);
            this.textsTabPage.Name = "textsTabPage";
            resources.ApplyResources(this.textsTabPage, "textsTabPage");
            // 
            // textsGridControl
            // 
            this.textsGridControl.AllowAddNewRow = true;
            this.textsGridControl.AllowDeleteRow = true;
            this.textsGridControl.AllowEditRow = true;
            this.textsGridControl.AutoCommitAllRows = false;
            this.textsGridControl.DataSource = this.dataSource;
            this.textsGridControl.DesignerLoaderHost = null;
            resources.ApplyResources(this.textsGridControl, "textsGridControl");
            this.textsGridControl.EmbeddedNavigator.Name = "";
            this.textsGridControl.MainView = this.textsBandedGridView;
            this.textsGridControl.Name = "textsGridControl";
            // The text-ID browser editor is registered with the texts grid, so columns of that
            // grid can use it as their editor.
            this.textsGridControl.RepositoryItems.AddRange(new RepositoryItem[] {
            this.textIdBrowserRepository});
            this.textsGridControl.ViewCollection.AddRange(new BaseView[] {
            this.textsBandedGridView});
            // 
            // textsBandedGridView
            // 
            this.textsBandedGridView.Appearance.EvenRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            // The four views share the same appearance values: even rows use a diagonal gradient
            // towards GhostWhite, and focused and selected cells get their own colors. A change to
            // one view's look has to be repeated in the other three to keep them alike.
            this.textsBandedGridView.Appearance.EvenRow.BackColor2 = System.Drawing.Color.GhostWhite;
            this.textsBandedGridView.Appearance.EvenRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            this.textsBandedGridView.Appearance.EvenRow.Options.UseBackColor = true;
            this.textsBandedGridView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(97)))), ((int)(((byte)(110)))), ((int)(((byte)(111)))));
            this.textsBandedGridView.Appearance.FocusedCell.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(66)))), ((int)(((byte)(66)))));
            this.textsBandedGridView.Appearance.FocusedCell.Options.UseBackColor = true;
            this.textsBandedGridView.Appearance.FocusedCell.Options.UseForeColor = true;
            this.textsBandedGridView.Appearance.FocusedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(66)))), ((int)(((byte)(66)))));
            // The texts view turns on the focused-row back color without giving one, unlike the
            // text-ID view, which sets it.
            this.textsBandedGridView.Appearance.FocusedRow.Options.UseBackColor = true;
            this.textsBandedGridView.Appearance.FocusedRow.Options.UseForeColor = true;
            this.textsBandedGridView.Appearance.SelectedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(97)))), ((int)(((byte)(115)))), ((int)(((byte)(116)))));
            this.textsBandedGridView.Appearance.SelectedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(66)))), ((int)(((byte)(66)))));
            this.textsBandedGridView.Appearance.SelectedRow.Options.UseBackColor = true;
            this.textsBandedGridView.Appearance.SelectedRow.Options.UseForeColor = true;
            this.textsBandedGridView.AutoCommitAllRows = false;
            // Fixed columns in order: designer key, object key, property key, default text and
            // Action. Language columns are appended after them at run time.
            this.textsBandedGridView.Columns.AddRange(new BandedGridColumn[] {
            this.textsDesignerGridColumn,
            this.textsObjectGridColumn,
            this.textsPropertyGridColumn,
            this.textsDefaultGridColumn,
            this.actionGridColumn});
            this.textsBandedGridView.FireSelectionDoneOnDoubleClick = false;
            styleFormatCondition1.Appearance.ForeColor = System.Drawing.Color.DarkGray;
            styleFormatCondition1.Appearance.Options.UseForeColor = true;
            styleFormatCondition1.ApplyToRow = true;
            styleFormatCondition1.Column = this.actionGridColumn;
            styleFormatCondition1.Condition = FormatConditionEnum.Equal;
            // Rows whose Action value equals "Unused" are drawn in dark gray across the whole row.
            styleFormatCondition1.Value1 = "Unused";
            this.textsBandedGridView.FormatConditions.AddRange(new StyleFormatCondition[] {
            styleFormatCondition1});
            this.textsBandedGridView.GridControl = this.textsGridControl;
            this.textsBandedGridView.HandleLayoutInternally = false;
            this.textsBandedGridView.HorzScrollStep = 117;
            this.textsBandedGridView.HorzScrollVisibility = ScrollVisibility.Always;
            this.textsBandedGridView.Name = "textsBandedGridView";
            // Auto width is off and the horizontal scrollbar always shows, because language
            // columns are appended at run time.
            this.textsBandedGridView.OptionsView.ColumnAutoWidth = false;
            // 
            // textsDesignerGridColumn
            // 
            resources.ApplyResources(this.textsDesignerGridColumn, "textsDesignerGridColumn");
            this.textsDesignerGridColumn.CustomDataType = null;
            this.textsDesignerGridColumn.FieldName = "DesignerKey";
            this.textsDesignerGridColumn.Name = "textsDesignerGridColumn";
            // The three key columns can be neither edited nor focused, so cell navigation passes
            // over them; for text-ID rows the ShowingEditor handler also limits editing to the
            // default-text column.
            this.textsDesignerGridColumn.OptionsColumn.AllowEdit = false;
            this.textsDesignerGridColumn.OptionsColumn.AllowFocus = false;
            // 
            // textsObjectGridColumn
            // 
            resources.ApplyResources(this.textsObjectGridColumn, "textsObjectGridColumn");
            this.textsObjectGridColumn.CustomDataType = null;
            this.textsObjectGridColumn.FieldName = "ObjectKey";
            this.textsObjectGridColumn.Name = "textsObjectGridColumn";
            this.textsObjectGridColumn.OptionsColumn.AllowEdit = false;
            this.textsObjectGridColumn.OptionsColumn.AllowFocus = false;
            // 
            // textsPropertyGridColumn
            // 
            resources.ApplyResources(this.textsPropertyGridColumn, "textsPropertyGridColumn");
            this.textsPropertyGridColumn.CustomDataType = null;
            this.textsPropertyGridColumn.FieldName = "PropertyKey";
            this.textsPropertyGridColumn.Name = "textsPropertyGridColumn";
            this.textsPropertyGridColumn.OptionsColumn.AllowEdit = false;
            this.textsPropertyGridColumn.OptionsColumn.AllowFocus = false;
            // 
            // textsDefaultGridColumn
            // 
            resources.ApplyResources(this.textsDefaultGridColumn, "textsDefaultGridColumn");
            // The default-text column uses the same string type and display-text filtering that
            // AddLanguage gives each language column.
            this.textsDefaultGridColumn.CustomDataType = "System.String";
            this.textsDefaultGridColumn.FieldName = "DefaultTranslations";
            this.textsDefaultGridColumn.MinWidth = 100;
            this.textsDefaultGridColumn.Name = "textsDefaultGridColumn";
            this.textsDefaultGridColumn.OptionsColumn.AllowSort = DefaultBoolean.True;
            this.textsDefaultGridColumn.FilterMode = ColumnFilterMode.DisplayText;
            // 
            // textIdBrowserRepository
            // 
            resources.ApplyResources(this.textIdBrowserRepository, "textIdBrowserRepository");
            this.textIdBrowserRepository.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this.textIdBrowserRepository.Name = "textIdBrowserRepository";
            // 
            // textsDesignerView
            // 
            resources.ApplyResources(this.textsDesignerView, "textsDesignerView");
            // DesignerBase starts as null; InitializeDataGridView supplies it for all four toolbar
            // controls.
            this.textsDesignerView.DesignerBase = null;
            this.textsDesignerView.DesignerViewSerializationManager = null;
            this.textsDesignerView.GridControl = this.textsGridControl;
            this.textsDesignerView.Name = "textsDesignerView";
            this.textsDesignerView.ShowAddButton = false;
            this.textsDesignerView.ShowDeleteButton = false;
            this.textsDesignerView.ShowExtraButton = false;
            this.textsDesignerView.ShowImportExportButtons = false;
            this.textsDesignerView.ShowSettingsButton = false;
            // The texts toolbar's import and export buttons are wired to the
            // LanguageDesignerLabels handlers.
            this.textsDesignerView.ImportButtonClick += this.ImportAllTextsCommandButton_Click;
            this.textsDesignerView.ExportButtonClick += this.ExportAllTextsCommandButton_Click;
            // 
            // systemTextsTabPage
            // 
            this.systemTextsTabPage.Controls.Add(this.systemTextsGridControl);
            this.systemTextsTabPage.Controls.Add(this.systemTextsDesignerView);
            this.systemTextsTabPage.Name = "systemTextsTabPage";
            resources.ApplyResources(this.systemTextsTabPage, "systemTextsTabPage");
            // 
            // systemTextsGridControl
            // 
            this.systemTextsGridControl.AllowAddNewRow = true;
            this.systemTextsGridControl.AllowDeleteRow = true;
            this.systemTextsGridControl.AllowEditRow = true;
            this.systemTextsGridControl.AutoCommitAllRows = false;
            this.systemTextsGridControl.DataSource = this.systemResourceItemsDataSource;
            this.systemTextsGridControl.DesignerLoaderHost = null;
            resources.ApplyResources(this.systemTextsGridControl, "systemTextsGridControl");
            this.systemTextsGridControl.EmbeddedNavigator.Name = "";
            this.systemTextsGridControl.MainView = this.systemTextsBandedGridView;
            this.systemTextsGridControl.Name = "systemTextsGridControl";
            this.systemTextsGridControl.ViewCollection.AddRange(new BaseView[] {
            this.systemTextsBandedGridView});
            // 
            // systemTextsBandedGridView
            // 
            this.systemTextsBandedGridView.Appearance.EvenRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.systemTextsBandedGridView.Appearance.EvenRow.BackColor2 = System.Drawing.Color.GhostWhite;
            this.systemTextsBandedGridView.Appearance.EvenRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            this.systemTextsBandedGridView.Appearance.EvenRow.Options.UseBackColor = true;
            this.systemTextsBandedGridView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(97)))), ((int)(((byte)(110)))), ((int)(((byte)(111)))));
            this.systemTextsBandedGridView.Appearance.FocusedCell.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(66)))), ((int)(((byte)(66)))));
            this.systemTextsBandedGridView.Appearance.FocusedCell.Options.UseBackColor = true;
            this.systemTextsBandedGridView.Appearance.FocusedCell.Options.UseForeColor = true;
            this.systemTextsBandedGridView.Appearance.FocusedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(66)))), ((int)(((byte)(66)))));
            this.systemTextsBandedGridView.Appearance.FocusedRow.Options.UseBackColor = true;
            this.systemTextsBandedGridView.Appearance.FocusedRow.Options.UseForeColor = true;
            this.systemTextsBandedGridView.Appearance.SelectedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(97)))), ((int)(((byte)(115)))), ((int)(((byte)(116)))));
            this.systemTextsBandedGridView.Appearance.SelectedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(66)))), ((int)(((byte)(66)))));
            this.systemTextsBandedGridView.Appearance.SelectedRow.Options.UseBackColor = true;
            this.systemTextsBandedGridView.Appearance.SelectedRow.Options.UseForeColor = true;
            this.systemTextsBandedGridView.AutoCommitAllRows = false;
            // The system texts view starts with the read-only default column only; language
            // columns follow at run time.
            this.systemTextsBandedGridView.Columns.AddRange(new BandedGridColumn[] {
            this.systemTextsDefaultGridColumn});
            this.systemTextsBandedGridView.FireSelectionDoneOnDoubleClick = false;
            this.systemTextsBandedGridView.GridControl = this.systemTextsGridControl;
            this.systemTextsBandedGridView.HandleLayoutInternally = false;
            this.systemTextsBandedGridView.HorzScrollStep = 117;
            this.systemTextsBandedGridView.HorzScrollVisibility = ScrollVisibility.Always;
            this.systemTextsBandedGridView.Name = "systemTextsBandedGridView";
            this.systemTextsBandedGridView.OptionsView.ColumnAutoWidth = false;
            // 
            // systemTextsDefaultGridColumn
            // 
            resources.ApplyResources(this.systemTextsDefaultGridColumn, "systemTextsDefaultGridColumn");
            this.systemTextsDefaultGridColumn.CustomDataType = "System.String";
            this.systemTextsDefaultGridColumn.FieldName = "DefaultTranslations";
            this.systemTextsDefaultGridColumn.Name = "systemTextsDefaultGridColumn";
            // The default system texts are read-only; only the language columns can be edited.
            this.systemTextsDefaultGridColumn.OptionsColumn.ReadOnly = true;
            this.systemTextsDefaultGridColumn.OptionsColumn.AllowSort = DefaultBoolean.True;
            this.systemTextsDefaultGridColumn.FilterMode = ColumnFilterMode.DisplayText;
            // 
            // systemTextsDesignerView
            // 
            resources.ApplyResources(this.systemTextsDesignerView, "systemTextsDesignerView");
            this.systemTextsDesignerView.DesignerBase = null;
            this.systemTextsDesignerView.DesignerViewSerializationManager = null;
            this.systemTextsDesignerView.GridControl = this.systemTextsGridControl;
            this.systemTextsDesignerView.Name = "systemTextsDesignerView";
            this.systemTextsDesignerView.ShowAddButton = false;
            this.systemTextsDesignerView.ShowDeleteButton = false;
            this.systemTextsDesignerView.ShowExtraButton = false;
            this.systemTextsDesignerView.ShowImportExportButtons = false;
            this.systemTextsDesignerView.ShowSettingsButton = false;
            this.systemTextsDesignerView.ShowFilterText = true;
            this.systemTextsDesignerView.FilteringActivatedColumns = new string[0];
            // 
            // languagesTabPage
            // 
            this.languagesTabPage.Controls.Add(this.languagesGridControl);
            this.languagesTabPage.Controls.Add(this.languagesDesignerView);
            this.languagesTabPage.Name = "languagesTabPage";
            resources.ApplyResources(this.languagesTabPage, "languagesTabPage");
            // 
            // languagesGridControl
            // 
            this.languagesGridControl.AllowAddNewRow = true;
            this.languagesGridControl.AllowDeleteRow = true;
            this.languagesGridControl.AllowEditRow = true;
            this.languagesGridControl.AutoCommitAllRows = false;
            this.languagesGridControl.DataSource = this.languagesDataSource;
            this.languagesGridControl.DesignerLoaderHost = null;
            resources.ApplyResources(this.languagesGridControl, "languagesGridControl");
            this.languagesGridControl.EmbeddedNavigator.Name = "";
            this.languagesGridControl.MainView = this.languagesBandedGridView;
            this.languagesGridControl.Name = "languagesGridControl";
            // All five editors used by the languages columns are registered with this grid,
            // including those for the font columns that are added only later.
            this.languagesGridControl.RepositoryItems.AddRange(new RepositoryItem[] {
            this.cultureComboBoxRepository,
            this.checkEditRepository,
            this.keyboardLayoutComboBoxRepository,
            this.fontComboBoxRepository,
            this.fontSizeTextEditRepository});
            this.languagesGridControl.ViewCollection.AddRange(new BaseView[] {
            this.languagesBandedGridView});
            // 
            // languagesBandedGridView
            // 
            this.languagesBandedGridView.Appearance.EvenRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.languagesBandedGridView.Appearance.EvenRow.BackColor2 = System.Drawing.Color.GhostWhite;
            this.languagesBandedGridView.Appearance.EvenRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            this.languagesBandedGridView.Appearance.EvenRow.Options.UseBackColor = true;
            this.languagesBandedGridView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(97)))), ((int)(((byte)(110)))), ((int)(((byte)(111)))));
            this.languagesBandedGridView.Appearance.FocusedCell.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(66)))), ((int)(((byte)(66)))));
            this.languagesBandedGridView.Appearance.FocusedCell.Options.UseBackColor = true;
            this.languagesBandedGridView.Appearance.FocusedCell.Options.UseForeColor = true;
            this.languagesBandedGridView.Appearance.FocusedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(66)))), ((int)(((byte)(66)))));
            this.languagesBandedGridView.Appearance.FocusedRow.Options.UseBackColor = true;
            this.languagesBandedGridView.Appearance.FocusedRow.Options.UseForeColor = true;
            this.languagesBandedGridView.Appearance.SelectedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(97)))), ((int)(((byte)(115)))), ((int)(((byte)(116)))));
            this.languagesBandedGridView.Appearance.SelectedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(66)))), ((int)(((byte)(66)))));
            this.languagesBandedGridView.Appearance.SelectedRow.Options.UseBackColor = true;
            this.languagesBandedGridView.Appearance.SelectedRow.Options.UseForeColor = true;
            this.languagesBandedGridView.AutoCommitAllRows = false;
            // Index, name, active and keyboard layout are the fixed columns; the font columns and
            // the word-wrap column are added later, only when their setting or feature allows.
            this.languagesBandedGridView.Columns.AddRange(new BandedGridColumn[] {
            this.languageIndexGridColumn,
            this.languageNameGridColumn,
            this.languageActiveGridColumn,
            this.keyboardLayoutGridColumn});
            this.languagesBandedGridView.FireSelectionDoneOnDoubleClick = false;
            this.languagesBandedGridView.GridControl = this.languagesGridControl;
            this.languagesBandedGridView.HandleLayoutInternally = false;
            this.languagesBandedGridView.HorzScrollStep = 117;
            // Unlike the text views, this view keeps the default column auto width and scrollbar
            // settings; it gets no run-time language columns.
            this.languagesBandedGridView.Name = "languagesBandedGridView";
            // 
            // languageIndexGridColumn
            // 
            resources.ApplyResources(this.languageIndexGridColumn, "languageIndexGridColumn");
            this.languageIndexGridColumn.CustomDataType = null;
            this.languageIndexGridColumn.DisplayFormat.FormatType = FormatType.Numeric;
            // Index matches columnFieldIndexName and the filter list given to
            // languagesDesignerView.
            this.languageIndexGridColumn.FieldName = "Index";
            this.languageIndexGridColumn.Name = "languageIndexGridColumn";
            // 
            // languageNameGridColumn
            // 
            resources.ApplyResources(this.languageNameGridColumn, "languageNameGridColumn");
            // Names are chosen from the culture combo, so a language name is a culture's English
            // name from FillCultureInfoDropdown. The Focus method also searches this column for
            // its key.
            this.languageNameGridColumn.ColumnEdit = this.cultureComboBoxRepository;
            this.languageNameGridColumn.CustomDataType = null;
            this.languageNameGridColumn.FieldName = "Name";
            this.languageNameGridColumn.Name = "languageNameGridColumn";
            // 
            // cultureComboBoxRepository
            // 
            resources.ApplyResources(this.cultureComboBoxRepository, "cultureComboBoxRepository");
            this.cultureComboBoxRepository.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this.cultureComboBoxRepository.Name = "cultureComboBoxRepository";
            this.cultureComboBoxRepository.Sorted = true;
            // The text editor is disabled, so only listed culture names can be chosen.
            this.cultureComboBoxRepository.TextEditStyle = TextEditStyles.DisableTextEditor;
            // 
            // languageActiveGridColumn
            // 
            resources.ApplyResources(this.languageActiveGridColumn, "languageActiveGridColumn");
            // The same check editor serves the active column and the word-wrap column.
            this.languageActiveGridColumn.ColumnEdit = this.checkEditRepository;
            this.languageActiveGridColumn.CustomDataType = null;
            this.languageActiveGridColumn.FieldName = "IsActive";
            this.languageActiveGridColumn.Name = "languageActiveGridColumn";
            // 
            // checkEditRepository
            // 
            resources.ApplyResources(this.checkEditRepository, "checkEditRepository");
            this.checkEditRepository.Name = "checkEditRepository";
            // 
            // keyboardLayoutGridColumn
            // 
            resources.ApplyResources(this.keyboardLayoutGridColumn, "keyboardLayoutGridColumn");
            // The choices come from Activate, which fills this combo, and Close, which clears it.
            this.keyboardLayoutGridColumn.ColumnEdit = this.keyboardLayoutComboBoxRepository;
            this.keyboardLayoutGridColumn.CustomDataType = null;
            this.keyboardLayoutGridColumn.FieldName = "KeyboardLayout";
            this.keyboardLayoutGridColumn.Name = "keyboardLayoutGridColumn";
            // 
            // fontGridColumn
            // 
            resources.ApplyResources(this.fontGridColumn, "fontGridColumn");
            this.fontGridColumn.ColumnEdit = this.fontComboBoxRepository;
            this.fontGridColumn.CustomDataType = null;
            // FontName is also in the languages filter list, though the column is only in the view
            // once font templates are on.
            this.fontGridColumn.FieldName = "FontName";
            this.fontGridColumn.Name = "fontGridColumn";
            // 
            // fontSizeGridColumn
            // 
            resources.ApplyResources(this.fontSizeGridColumn, "fontSizeGridColumn");
            this.fontSizeGridColumn.ColumnEdit = this.fontSizeTextEditRepository;
            this.fontSizeGridColumn.CustomDataType = null;
            this.fontSizeGridColumn.DisplayFormat.FormatType = FormatType.Numeric;
            this.fontSizeGridColumn.DisplayFormat.FormatString = "";
            this.fontSizeGridColumn.FieldName = "FontSize";
            this.fontSizeGridColumn.Name = "fontSizeGridColumn";
            // 
            // keyboardLayoutComboBoxRepository
            // 
            resources.ApplyResources(this.keyboardLayoutComboBoxRepository, "keyboardLayoutComboBoxRepository");
            this.keyboardLayoutComboBoxRepository.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this.keyboardLayoutComboBoxRepository.Name = "keyboardLayoutComboBoxRepository";
            this.keyboardLayoutComboBoxRepository.Sorted = true;
            this.keyboardLayoutComboBoxRepository.TextEditStyle = TextEditStyles.DisableTextEditor;
            // 
            // wordWrapAdjustGridColumn
            // 
            resources.ApplyResources(this.wordWrapAdjustGridColumn, "wordWrapAdjustGridColumn");
            this.wordWrapAdjustGridColumn.ColumnEdit = this.checkEditRepository;
            this.wordWrapAdjustGridColumn.CustomDataType = null;
            this.wordWrapAdjustGridColumn.FieldName = "WordWrapAdjust";
            this.wordWrapAdjustGridColumn.Name = "wordWrapAdjustGridColumn";
            // 
            // fontComboBoxRepository
            // 
            resources.ApplyResources(this.fontComboBoxRepository, "fontComboBoxRepository");
            this.fontComboBoxRepository.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this.fontComboBoxRepository.Name = "fontComboBoxRepository";
            this.fontComboBoxRepository.Sorted = false;
            this.fontComboBoxRepository.TextEditStyle = TextEditStyles.DisableTextEditor;
            // 
            // fontSizeTextEditRepository
            // 
            this.fontSizeTextEditRepository.Name = "fontSizeTextEditRepository";
            // 
            // languagesDesignerView
            // 
            resources.ApplyResources(this.languagesDesignerView, "languagesDesignerView");
            this.languagesDesignerView.DesignerBase = null;
            this.languagesDesignerView.DesignerViewSerializationManager = null;
            this.languagesDesignerView.GridControl = this.languagesGridControl;
            this.languagesDesignerView.Name = "languagesDesignerView";
            this.languagesDesignerView.ShowExtraButton = false;
            this.languagesDesignerView.ShowImportExportButtons = false;
            this.languagesDesignerView.ShowSettingsButton = false;
            // 
            // textIdsTabPage
            // 
            this.textIdsTabPage.Controls.Add(this.textIdsGridControl);
            this.textIdsTabPage.Controls.Add(this.textIdsDesignerView);
            this.textIdsTabPage.Name = "textIdsTabPage";
            resources.ApplyResources(this.textIdsTabPage, "textIdsTabPage");
            // 
            // textIdsGroupBox
            // 
            this.textIdsGroupBox.Controls.Add(this.textIdsEnabledCheckBox);
            resources.ApplyResources(this.textIdsGroupBox, "textIdsGroupBox");
            this.textIdsGroupBox.Name = "textIdsGroupBox";
            this.textIdsGroupBox.TabStop = false;
            // 
            // textIdsEnabledCheckBox
            // 
            resources.ApplyResources(this.textIdsEnabledCheckBox, "textIdsEnabledCheckBox");
            this.textIdsEnabledCheckBox.Name = "textIdsEnabledCheckBox";
            this.textIdsEnabledCheckBox.UseVisualStyleBackColor = true;
            // Click, not CheckedChanged, is handled. A CheckBox toggles Checked before raising
            // Click, so the handler sees the new state, and setting Checked from code does not
            // raise Click, so the handler's own resets do not call it again.
            this.textIdsEnabledCheckBox.Click += this.TextIdsEnabledCheckBox_Click;
            // 
            // textIdsGridControl
            // 
            this.textIdsGridControl.AllowAddNewRow = true;
            this.textIdsGridControl.AllowDeleteRow = true;
            this.textIdsGridControl.AllowEditRow = true;
            this.textIdsGridControl.AutoCommitAllRows = false;
            this.textIdsGridControl.DataSource = this.textIdsDataSource;
            this.textIdsGridControl.DesignerLoaderHost = null;
            resources.ApplyResources(this.textIdsGridControl, "textIdsGridControl");
            this.textIdsGridControl.EmbeddedNavigator.Name = "";
            this.textIdsGridControl.MainView = this.textIdsBandedGridView;
            this.textIdsGridControl.Name = "textIdsGridControl";
            this.textIdsGridControl.ViewCollection.AddRange(new BaseView[] {
            this.textIdsBandedGridView});
            // 
            // textIdsBandedGridView
            // 
            this.textIdsBandedGridView.Appearance.EvenRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.textIdsBandedGridView.Appearance.EvenRow.BackColor2 = System.Drawing.Color.GhostWhite;
            this.textIdsBandedGridView.Appearance.EvenRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            this.textIdsBandedGridView.Appearance.EvenRow.Options.UseBackColor = true;
            this.textIdsBandedGridView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(97)))), ((int)(((byte)(110)))), ((int)(((byte)(111)))));
            this.textIdsBandedGridView.Appearance.FocusedCell.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(66)))), ((int)(((byte)(66)))));
            this.textIdsBandedGridView.Appearance.FocusedCell.Options.UseBackColor = true;
            this.textIdsBandedGridView.Appearance.FocusedCell.Options.UseForeColor = true;
            this.textIdsBandedGridView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(97)))), ((int)(((byte)(115)))), ((int)(((byte)(116)))));
            this.textIdsBandedGridView.Appearance.FocusedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(66)))), ((int)(((byte)(66)))));
            this.textIdsBandedGridView.Appearance.FocusedRow.Options.UseBackColor = true;
            this.textIdsBandedGridView.Appearance.FocusedRow.Options.UseForeColor = true;
            this.textIdsBandedGridView.Appearance.SelectedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(97)))), ((int)(((byte)(115)))), ((int)(((byte)(116)))));
            this.textIdsBandedGridView.Appearance.SelectedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(66)))), ((int)(((byte)(66)))));
            this.textIdsBandedGridView.Appearance.SelectedRow.Options.UseBackColor = true;
            this.textIdsBandedGridView.Appearance.SelectedRow.Options.UseForeColor = true;
            // Number key and default text are the fixed columns; language columns are appended
            // after them.
            this.textIdsBandedGridView.Columns.AddRange(new BandedGridColumn[] {
            this.textIdNumberGridColumn,
            this.textIdDefaultGridColumn});
            this.textIdsBandedGridView.FireSelectionDoneOnDoubleClick = false;
            this.textIdsBandedGridView.GridControl = this.textIdsGridControl;
            // No layout key exists for this view, so its layout is neither loaded in OnPaint nor
            // saved in Dispose.
            this.textIdsBandedGridView.HorzScrollStep = 117;
            this.textIdsBandedGridView.HorzScrollVisibility = ScrollVisibility.Always;
            this.textIdsBandedGridView.Name = "textIdsBandedGridView";
            this.textIdsBandedGridView.OptionsView.ColumnAutoWidth = false;
            // 
            // textIdNumberGridColumn
            // 
            resources.ApplyResources(this.textIdNumberGridColumn, "textIdNumberGridColumn");
            this.textIdNumberGridColumn.CustomDataType = null;
            this.textIdNumberGridColumn.DisplayFormat.FormatType = FormatType.Numeric;
            this.textIdNumberGridColumn.FieldName = "NumberKey";
            this.textIdNumberGridColumn.Name = "textIdNumberGridColumn";
            // 
            // textIdDefaultGridColumn
            // 
            resources.ApplyResources(this.textIdDefaultGridColumn, "textIdDefaultGridColumn");
            this.textIdDefaultGridColumn.CustomDataType = "System.String";
            this.textIdDefaultGridColumn.FieldName = "DefaultTranslations";
            this.textIdDefaultGridColumn.Name = "textIdDefaultGridColumn";
            this.textIdDefaultGridColumn.OptionsColumn.AllowSort = DefaultBoolean.True;
            this.textIdDefaultGridColumn.FilterMode = ColumnFilterMode.DisplayText;
            // 
            // textIdsDesignerView
            // 
            resources.ApplyResources(this.textIdsDesignerView, "textIdsDesignerView");
            this.textIdsDesignerView.DesignerBase = null;
            this.textIdsDesignerView.DesignerViewSerializationManager = null;
            this.textIdsDesignerView.GridControl = this.textIdsGridControl;
            this.textIdsDesignerView.Name = "textIdsDesignerView";
            this.textIdsDesignerView.ShowExtraButton = false;
            this.textIdsDesignerView.ShowSettingsButton = false;
            // The text-ID toolbar gets its own import and export handlers, which pass the TextID
            // item type.
            this.textIdsDesignerView.ImportButtonClick += this.ImportAllTextIDsCommandButton_Click;
            this.textIdsDesignerView.ExportButtonClick += this.ExportAllTextIDsCommandButton_Click;
            // 
            // MultiLanguageDesignerView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.Name = "MultiLanguageDesignerView";
            // Index 0 puts the tab control at the front of this control's z-order.
            this.Controls.SetChildIndex(this.tabControl1, 0);
            ((ISupportInitialize)(this.dataSource)).EndInit();
            ((ISupportInitialize)(this.tabControl1)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.textsTabPage.ResumeLayout(false);
            // ResumeLayout(false) does not lay out at once; PerformLayout then applies the pending
            // layout of each tab page.
            this.textsTabPage.PerformLayout();
            ((ISupportInitialize)(this.textsGridControl)).EndInit();
            ((ISupportInitialize)(this.textsBandedGridView)).EndInit();
            this.systemTextsTabPage.ResumeLayout(false);
            this.systemTextsTabPage.PerformLayout();
            ((ISupportInitialize)(this.systemTextsGridControl)).EndInit();
            ((ISupportInitialize)(this.systemResourceItemsDataSource)).EndInit();
            ((ISupportInitialize)(this.systemTextsBandedGridView)).EndInit();
            this.languagesTabPage.ResumeLayout(false);
            this.languagesTabPage.PerformLayout();
            ((ISupportInitialize)(this.languagesGridControl)).EndInit();
            ((ISupportInitialize)(this.languagesDataSource)).EndInit();
            ((ISupportInitialize)(this.languagesBandedGridView)).EndInit();
            ((ISupportInitialize)(this.cultureComboBoxRepository)).EndInit();
            ((ISupportInitialize)(this.checkEditRepository)).EndInit();
            ((ISupportInitialize)(this.keyboardLayoutComboBoxRepository)).EndInit();
            ((ISupportInitialize)(this.fontComboBoxRepository)).EndInit();
            ((ISupportInitialize)(this.fontSizeTextEditRepository)).EndInit();
            this.textIdsTabPage.ResumeLayout(false);
            this.textIdsTabPage.PerformLayout();
            this.textIdsGroupBox.ResumeLayout(false);
            this.textIdsGroupBox.PerformLayout();
            ((ISupportInitialize)(this.textIdsGridControl)).EndInit();
            ((ISupportInitialize)(this.textIdsDataSource)).EndInit();
            ((ISupportInitialize)(this.textIdsBandedGridView)).EndInit();
            ((ISupportInitialize)(this.textIdBrowserRepository)).EndInit();
            // The view's own layout is resumed without an immediate pass and runs on the next
            // layout request.
            this.ResumeLayout(false);
        }
    }
}
