/*
 * Runs the screen designer page where a screen's alias definitions and alias instances are edited
 * in two DevExpress banded grids, each bound through its own BindingSource to the screen's alias
 * configuration. InitializeView takes the definition and instance lists from the Screen root
 * component, binds them and hooks the list, grid, tab and button events, and Dispose unhooks the
 * same events. Any change to either list marks the designer host dirty. The instance grid's value
 * band is kept at one column per definition, with columns added, renamed or deleted by name.
 * Removing a definition or an instance goes through prompts that clear WPF bindings or reset cross
 * references first. Custom drawing and tooltips flag values that differ from the default, from the
 * definition's data type, or that are not recognised aliases, and import and export run through
 * the import and export services with their options saved as user settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Data;
using System.Windows.Forms;
using Core.Api.CrossReference;
using Core.Api.Service;
using Core.Api.Utilities;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraTab;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Common.Ide;
using Peldevio.ApplicationFramework.Controls.Commands;
using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DataSourcesObservers;
using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DevExpress;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Controls.Grid;
using Peldevio.ApplicationFramework.Controls.Screen.Alias;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.CrossReference;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.ImportExport;
using Peldevio.ApplicationFramework.Tools.OpcClient.Controls;
using Peldevio.ApplicationFramework.Tools.Screen.CrossReference;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign;

namespace Peldevio.ApplicationFramework.Tools.Screen.Alias
{
    using Font = System.Drawing.Font;

    /// <summary>
    /// Designer page for a screen's aliases. The definitions tab edits each alias's name, default
    /// value and data type; the instances tab shows one row per instance and one column per
    /// definition. Columns in the instances grid are added, renamed and removed to follow the
    /// definition list.
    /// </summary>
    public class ScreenAliasDesignerPageControl : DesignerPageControl
    {
        /// <summary>
        /// Fetched lazily from the service container in the constructor and used only when a
        /// removed instance still has cross references.
        /// </summary>
        private readonly ILazy<ICrossReferenceRenameService> _crossReferenceRenameService;
        /// <summary>
        /// Supplies the progress task that wraps applying an imported configuration.
        /// </summary>
        private readonly ILazy<IInformationProgressService> _informationProgressService;
        /// <summary>
        /// Its import modules are cleared and dropped after every import.
        /// </summary>
        private readonly ILazy<IImportManagerService> _importManagerService;
        /// <summary>
        /// Set by InitializeView from the screen and read through the AliasConfiguration property
        /// by the column sync, rename and import code.
        /// </summary>
        private IAliasConfiguration _aliasConfiguration;
        /// <summary>
        /// The screen's instance list, null until InitializeView runs; Dispose checks it before
        /// unhooking events.
        /// </summary>
        private AliasInstanceList _aliasInstances;

        /// <summary>
        /// The screen's definition list; its cancellable ItemRemoving event and its ListChanged
        /// event are both handled here, and UpdateButtons does nothing while it is null.
        /// </summary>
        private OwnedList<AliasDefinition> _aliasDefinitions;
        /// <summary>
        /// Applied to instance values that are not the default, so those cells stand out in bold.
        /// </summary>
        private readonly Font _headerFont = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Bold);
        /// <summary>
        /// Used only to measure text width while a flagged cell's text is shortened.
        /// </summary>
        private readonly Font _columnCellFont = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular);
        /// <summary>
        /// Draws the "!" inside the marker dot.
        /// </summary>
        private readonly Font _masterRowFont = new Font("Microsoft Sans Serif", 10f, FontStyle.Bold);
        /// <summary>
        /// Orange fill with alpha 158 for the marker dot, so the cell text under it stays partly
        /// visible.
        /// </summary>
        private readonly Brush _exclamationDotBrush = new SolidBrush(Color.FromArgb(158, Color.Orange));
        private readonly Brush _exclamationBrush = new SolidBrush(Color.DimGray);
        private readonly Color _cellErrorForeColor = Color.Red;
        /// <summary>
        /// Passed to every export call so that the export dialog hides column selection.
        /// </summary>
        private readonly IExportDialogOptions _columnChooiceDialogOptions = new ExportDialogOptions { HideColumnSelection = true };
        /// <summary>
        /// Suffix for shortened text; its length of three is also the shortest text the shortening
        /// loop will keep.
        /// </summary>
        private const string ExclamationNotPresent = "...";
        private const string Exclamation = "!";
        private readonly ILazy<IFileSettingsService> _fileSettingsService;
        /// <summary>
        /// Cached by ScreenAliasImportOptions and saved back after each import.
        /// </summary>
        private IImportExportOptions _screenAliasImportOptions;
        private IImportExportOptions _screenAliasExportOptions;

        private AliasImportExportHelper _importExportHelper;
        /// <summary>
        /// Holds the state of one batch of definition deletions: how many selected rows remain and
        /// the answer the user gave about bindings.
        /// </summary>
        private DeletingAliasState _deletingAliasState;

        /// <summary>
        /// Filled on first read of the MessageBox property and replaceable through its setter.
        /// </summary>
        private IMessageBoxServiceIde _messageBox;

        private IContainer _components;
        private PeldevioGridControl _gccAliasInstances;
        private PeldevioGridRowSelectionView _gvwGridInstances;
        private XtraTabControl _tabOverviewDetail;
        private XtraTabPage _tabAliasInstances;
        private DesignerViewControl _startPageDesignerViewControl;
        private XtraTabPage _tabAliasDefinition;
        private DesignerViewControl _detailDesignerViewControl;
        /// <summary>
        /// The grid shown on the instances tab, with one row per instance.
        /// </summary>
        private PeldevioGridControl _gccScreenAliasInstances;
        /// <summary>
        /// Has two bands: the alias name band at index 0 and the value band at index 1.
        /// </summary>
        private PeldevioGridRowSelectionView _gvwAliasInstance;
        /// <summary>
        /// Bound to "Name" in the first band; custom drawing leaves it untouched.
        /// </summary>
        private PeldevioGridColumn _colAliasName;
        private PeldevioGridControl _gccAliasDefinition;
        private BindingSource _bindingSource;
        private BindingSource _bindingSourceAliasDefinitions;
        private GloballyAvailableDataSourcesObserver _dataConnectionDataSourcesObserver;
        /// <summary>
        /// Editor of the default value column in the definitions grid.
        /// </summary>
        private DataConnectionGridCombobox _repositoryItemPopupContainerEdit1;
        /// <summary>
        /// Editor given to every value column added for a definition.
        /// </summary>
        private DataConnectionGridCombobox _rpsEditTags1;
        /// <summary>
        /// Data type picker, filled from the default type names in the constructor.
        /// </summary>
        private RepositoryItemComboBox _rpsComboColumnDataType;
        private PeldevioGridCellSelectionView _gvwAliasDefinition;
        private GridBand _bandPropertyValue;
        private GridBand _bndGroupHeaderProperties;
        private PeldevioGridColumn _colName;
        private PeldevioGridColumn _colDataType;
        private PeldevioGridColumn _colDefaultValue;
        /// <summary>
        /// Band at index 0 of the instance view, holding only the alias name column.
        /// </summary>
        private GridBand _bndGroupAliasGridBand;
        /// <summary>
        /// Band at index 1 holding one column per definition; taken out when no definitions are
        /// left and added back on demand.
        /// </summary>
        private GridBand _bndPropertyValueColumnBand;
        private GroupBox _grpAliasInheritance;
        private CheckBox _chkAliasInheritanceInfo;
        /// <summary>
        /// Shared by both grids, and supplies the per-cell error tooltips.
        /// </summary>
        private ToolTipController _tooltipController;

        /// <summary>
        /// Resolves the three services lazily from the service container and passes them on.
        /// </summary>
        public ScreenAliasDesignerPageControl()
            : this(ServiceContainerCF.GetServiceLazy<IFileSettingsService>(), ServiceContainerCF.GetServiceLazy<IInformationProgressService>(), ServiceContainerCF.GetServiceLazy<IImportManagerService>())
        {
        }

        /// <summary>
        /// The three given services are stored, while the rename service is always taken from the
        /// container. The grids are created next, and only after that are they set up and bound to
        /// the binding sources.
        /// </summary>
        public ScreenAliasDesignerPageControl(ILazy<IFileSettingsService> fileSettingsService, ILazy<IInformationProgressService> informationProgressService, ILazy<IImportManagerService> importManagerService)
        {
            _fileSettingsService = fileSettingsService;
            _crossReferenceRenameService = ServiceContainerCF.GetServiceLazy<ICrossReferenceRenameService>();
            _informationProgressService = informationProgressService;
            _importManagerService = importManagerService;

            #region Initialization

            InitializeComponent();

            #endregion

            // Must follow InitializeComponent, which creates the combo box it fills.
            InitializeRepositoryItemComboBox();
            // Filtering on this column uses the shown text, not the stored value.
            _colDefaultValue.FilterMode = ColumnFilterMode.DisplayText;
            // The binding sources get their lists only in InitializeView, so until then the grids
            // show empty data.
            _gccScreenAliasInstances.DataSource = _bindingSource;
            _gccAliasDefinition.DataSource = _bindingSourceAliasDefinitions;
        }

        /// <summary>
        /// Hooked to MasterRowExpanding of the instance view.
        /// </summary>
        private void OnMasterRowCanExpanding(object sender, MasterRowCanExpandEventArgs e)
        {
            // Instance rows never expand into detail views.
            e.Allow = false;
        }

        /// <summary>
        /// Rebinding comes first so the grid holds the current rows before the value columns are
        /// compared with the definitions.
        /// </summary>
        private void OnScreenAliasInstancesOnListChanged(object sender, ListChangedEventArgs listChangedEventArgs)
        {
            RefreshAliasInstancesDataSource();
            // Any change in the instance list marks the designer dirty and resyncs the value
            // columns.
            RootDesigner.DesignerHost.SetDirty();
            UpdateInstancePropertyColumns();
        }

        /// <summary>
        /// Reset, move and delete changes skip the column rename, because only an added or edited
        /// definition can carry a new name.
        /// </summary>
        private void OnScreenAliasDefinitionsListChanged(object sender, ListChangedEventArgs listChangedEventArgs)
        {
            switch (listChangedEventArgs.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                case ListChangedType.ItemChanged:
                    // Columns are renamed only for added or changed definitions. Every change,
                    // including removal, marks the designer dirty and updates the buttons.
                    UpdateColumnNameOfAliasDefinition();
                    break;
            }
            RootDesigner.DesignerHost.SetDirty();
            UpdateButtons();
        }

        /// <summary>
        /// The cast throws InvalidCastException if the root designer is of another type.
        /// </summary>
        public ScreenRootDesigner ScreenRootDesigner => (ScreenRootDesigner)RootDesigner;

        /// <summary>
        /// Throws InvalidCastException when the root component is not a screen.
        /// </summary>
        public ScreenDesign.Screen ScreenRootComponent => (ScreenDesign.Screen)RootComponent;

        /// <summary>
        /// InitializeView overwrites this value with the screen's configuration.
        /// </summary>
        public IAliasConfiguration AliasConfiguration
        {
            get => _aliasConfiguration;

            set => _aliasConfiguration = value;
        }

        /// <summary>
        /// Every column add, delete and count step reads the band through this getter, so each of
        /// them also restores a missing value band.
        /// </summary>
        public GridBand InstancePropertyColumnBand
        {
            get
            {
                // Index 1 is the value band. If it was removed because no definitions remained, it
                // is added again on first access.
                if (_gvwAliasInstance.Bands.Count <= 1)
                {
                    AddBandIfNoOther();
                }

                return _gvwAliasInstance.Bands[1];
            }
        }

        private IImportExportOptions ScreenAliasImportOptions
        {
            // Loaded from user settings on first use and kept, so later saves write back the same
            // object.
            get => _screenAliasImportOptions ?? (_screenAliasImportOptions = _fileSettingsService.Value.LoadUserSettings<ScreenAliasImportOptions>());
        }

        /// <summary>
        /// Same load-once pattern as the import options; the cached object is saved after each
        /// export.
        /// </summary>
        private IImportExportOptions ScreenAliasExportOptions
        {
            get => _screenAliasExportOptions ?? (_screenAliasExportOptions = _fileSettingsService.Value.LoadUserSettings<ScreenAliasExportOptions>());
        }

        /// <summary>
        /// Created on first use and kept, so the flags the helper sets during an import can be read
        /// after the import call returns.
        /// </summary>
        private AliasImportExportHelper GetAliasImportExportHelper
        {
            get => _importExportHelper ?? (_importExportHelper = new AliasImportExportHelper());
        }

        /// <summary>
        /// Called once from the constructor; a second call would add every type name again.
        /// </summary>
        private void InitializeRepositoryItemComboBox()
        {
            var typeNames = AliasDataTypeHelper.GetDefaultTypeNames();

            _rpsComboColumnDataType.Items.AddRange(typeNames.ToList());
            // The data type can only be picked from the list, not typed in.
            _rpsComboColumnDataType.TextEditStyle = TextEditStyles.HideTextEditor;
        }

        /// <summary>
        /// The steps run in a set order: base setup, then reading the lists from the screen,
        /// binding them, and last hooking the events, because RegisterToEvents dereferences the
        /// lists assigned here.
        /// </summary>
        public override void InitializeView(IDesignerBase rootDesigner, IComponent rootComponent)
        {
            base.InitializeView(rootDesigner, rootComponent);

            // Throws InvalidCastException when the root component is not a screen.
            var screen = (ScreenDesign.Screen)rootComponent;

            _aliasConfiguration = screen.AliasConfiguration;

            _aliasInstances = _aliasConfiguration.Instances;
            _aliasDefinitions = _aliasConfiguration.Definitions;
            // Binding sources were attached to the grids in the constructor, so the grids show the
            // lists from this point on.
            _bindingSource.DataSource = _aliasInstances;
            _bindingSourceAliasDefinitions.DataSource = _aliasDefinitions;
            // Lets the grids create new rows through the binding sources.
            _bindingSource.AllowNew = true;
            _bindingSourceAliasDefinitions.AllowNew = true;

            _chkAliasInheritanceInfo.Checked = false;
            // The data type column stays hidden until the inheritance check box is ticked.
            _colDataType.Visible = false;

            // Hooks each event once per call; a second InitializeView would hook the handlers
            // twice.
            RegisterToEvents();
            UpdateButtons();
        }

        /// <summary>
        /// Points the designer view controls at their grids: the start page controls act on the
        /// instances grid, and the detail controls act on the definitions grid.
        /// </summary>
        protected override void AssociateDesignerViewControlsWithGridView(IDesignerBase designerBase)
        {
            base.AssociateDesignerViewControlsWithGridView(designerBase);

            _startPageDesignerViewControl.GridControl = _gccScreenAliasInstances;
            _detailDesignerViewControl.GridControl = _gccAliasDefinition;
        }

        /// <summary>
        /// Pages are told apart by TabIndex, not by reference.
        /// </summary>
        private void OnTabOverviewDetailSelectedPageChanged(object sender, TabPageChangedEventArgs e)
        {
            // Refreshes only when the instances tab is shown, so its columns reflect definitions
            // edited on the other tab.
            if (e.Page.TabIndex != _tabAliasInstances.TabIndex)
            {
                return;
            }

            RefreshAliasInstancesDataSource();
            UpdateInstancePropertyColumns();
        }

        /// <summary>
        /// ResetBindings(true) signals that the list's shape may have changed, so the grid reads
        /// both the rows and their properties again.
        /// </summary>
        private void RefreshAliasInstancesDataSource()
        {
            _bindingSource.ResetBindings(true);
        }

        /// <summary>
        /// The new column's caption, name and field name all equal the definition name, which is
        /// what the rename and delete steps match on.
        /// </summary>
        private void AddColumnForDefinition(AliasDefinition aliasDefinition)
        {
            var column = CreateColumnViewColumn(aliasDefinition.Name);
            column.ColumnEdit = _rpsEditTags1;
            InstancePropertyColumnBand.Columns.Add(column);
        }

        /// <summary>
        /// Example: with definitions {A, B, C} and value columns {A, B}, C gets a column and the
        /// method returns. With definitions {A} and columns {A, B}, column B is deleted. With equal
        /// counts nothing changes here, even when names differ; renames are done by
        /// UpdateColumnNameOfAliasDefinition.
        /// </summary>
        private void UpdateInstancePropertyColumns()
        {
            // After adding columns the method returns, so deleting and clearing the band happen
            // only when no definitions were added.
            if (HasMoreDefinitionsThanColumns())
            {
                AddColumnsForNewDefinitions();
                return;
            }

            if (HasMoreColumnsThanDefinitions())
            {
                DeleteColumnsWithoutDefinition();
            }

            // With no definitions left, the value band is taken out. The
            // InstancePropertyColumnBand getter adds it back when needed.
            if (AliasConfiguration.Definitions.Any() == false)
            {
                RemoveAliasDefinitionsFromInstancePropertyColumnBand();
            }
        }

        /// <summary>
        /// Hooked to ItemRemoving of the definitions; setting e.Cancel keeps the definition in the
        /// list.
        /// </summary>
        private void OnAliasDefinitionRemoving(object sender, ObjectEventArgs<AliasDefinition> e)
        {
            // Several selected rows are removed one by one. The count of selected rows is taken
            // only at the start of the batch, so the question about bindings is asked once for the
            // whole selection.
            if (_deletingAliasState.IsAnyItemSelected == false)
            {
                _deletingAliasState.SelectedItemsCount = _gccAliasDefinition.PeldevioGridView.SelectedRowsCount;
            }

            try
            {
                // The last definition may not be removed while any instance exists, because every
                // instance needs at least one value column.
                if (CanDeleteAliasDefinition() == false)
                {
                    ShowLastInstanceAlert();
                    e.Cancel = true;
                    return;
                }

                // Finds the WPF bindings on the screen's elements that refer to this alias name;
                // when there are none, the definition is removed without a prompt.
                var wpfBindingInfos = RootDesigner.DesignerHost.GetService<IFindAliasWpfBindings>().FindAliasBindings(((IScreenRootDesigner)RootDesigner).Elements, e.Object.Name).ToArray();
                if (wpfBindingInfos.Any() == false)
                {
                    return;
                }

                // Asks only when no answer has been given yet in this batch, so the first answer
                // is reused for the remaining rows.
                if (_deletingAliasState.DeletingAction == DeletingAction.None)
                {
                    AskUserWantToDeleteAliasBindings();
                }

                // CancelOnAll cancels this row and, since the answer is kept in the batch state,
                // every later row of the same batch.
                if (_deletingAliasState.DeletingAction == DeletingAction.CancelOnAll)
                {
                    e.Cancel = true;
                    return;
                }

                // Clears the WPF bindings on screen elements that refer to this alias name, so no
                // element is left bound to a removed alias.
                RemoveAliasBindings(wpfBindingInfos);
            }
            finally
            {
                // Runs on every path, including cancel and early return, so the remaining count of
                // the batch always goes down by one per removed row.
                _deletingAliasState.SelectedItemsCount--;
            }
        }

        /// <summary>
        /// Example: with 2 instances and 1 definition the result is false; with 0 instances even
        /// the last definition may go.
        /// </summary>
        private bool CanDeleteAliasDefinition()
        {
            // With instances present, removal is allowed only while more than one definition is
            // left. Without instances, any definition may be removed.
            if (_aliasInstances.Count != 0)
            {
                return _aliasDefinitions.Count != 1;
            }

            return true;
        }

        /// <summary>
        /// GetServiceSafe may return null, and then no message is shown, though the removal is
        /// still cancelled by the caller.
        /// </summary>
        private static void ShowLastInstanceAlert()
        {
            var messageBox = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();
            messageBox?.Show(
                TextsIde.DeleteLastAliasInstanceErrorMessage,
                TextsIde.AliasInstance,
                PeldevioMessageBoxButtons.OK,
                PeldevioMessageBoxIcon.Information,
                PeldevioDialogResult.Abort);
        }

        /// <summary>
        /// Yes maps to Proceed; any other answer maps to CancelOnAll, which then applies to the
        /// rest of the batch.
        /// </summary>
        private void AskUserWantToDeleteAliasBindings()
        {
            var messageResult = MessageBox.Show(TextsIde.WantToDisconnectAllAliases, TextsIde.Delete, PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Question, PeldevioDialogResult.Yes);
            _deletingAliasState.DeletingAction = messageResult == PeldevioDialogResult.Yes ? DeletingAction.Proceed : DeletingAction.CancelOnAll;
        }

        /// <summary>
        /// Resolved from the service container on first read unless a value was set before.
        /// </summary>
        public IMessageBoxServiceIde MessageBox
        {
            get { return _messageBox ?? (_messageBox = ServiceContainerCF.GetService<IMessageBoxServiceIde>()); }

            set => _messageBox = value;
        }

        /// <summary>
        /// Clears each listed dependency property on its own object, removing whatever binding it
        /// held.
        /// </summary>
        private void RemoveAliasBindings(IEnumerable<WpfBindingInfo> wpfBindingInfos)
        {
            foreach (var wpfBindingInfo in wpfBindingInfos)
            {
                BindingOperations.ClearBinding(wpfBindingInfo.DependencyObject, wpfBindingInfo.DependencyProperty);
            }
        }

        /// <summary>
        /// Hooked to ItemRemoving of the instances. It checks the save state first, then finds the
        /// references and asks before changing them; a No at either prompt sets e.Cancel and leaves
        /// the instance in place.
        /// </summary>
        public void OnScreenAliasInstancesDataSourceItemRemoving(object sender, ObjectEventArgs<AliasInstance> e)
        {
            // Pending deletions or other unsaved screens make the project save first. If the user
            // declines, the instance is not removed.
            if (ProjectNeedsToBeSaved())
            {
                if (MessageBox.Show(
                        TextsIde.ToCompleteThisActionProjectNeedsToBeSavedDoYouWishToProceed,
                        TextsIde.SaveProject,
                        PeldevioMessageBoxButtons.YesNo,
                        PeldevioMessageBoxIcon.Warning,
                        PeldevioDialogResult.Yes) == PeldevioDialogResult.No)
                {
                    e.Cancel = true;
                    return;
                }
                // The project is saved before the cross references are queried.
                ServiceContainerCF.GetService<IProjectManager>().SaveProject(null);
            }

            var crossReferenceQueryService = ServiceContainerCF.GetService<ICrossReferenceQueryService>();
            // Only references from the active screen that name this instance are updated.
            var refs = crossReferenceQueryService.GetScreenAliasInstanceReferences().Where(n => n.SourceFullName == CommandFacade.Instance.ActiveScreen.Name).Where(i => i.ActionParam == e.Object.Name).ToList();
            if (refs.Count == 0)
            {
                return;
            }

            // The summary starts on a new line after the text that holds the instance name.
            var summary = string.Format("{0}{1}", Environment.NewLine, CrossReferenceExtensions.ToSummary(refs, true));
            var message = string.Format(TextsIde.DeleteAliasInstanceUpdateReferencesToDefault, e.Object.Name, summary);

            if (MessageBox.Show(message, TextsIde.Delete, PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Warning, PeldevioMessageBoxDefaultButton.Button1, PeldevioDialogResult.Yes) == PeldevioDialogResult.No)
            {
                e.Cancel = true;
                return;
            }

            // Renames the references to an empty name. Per the message shown to the user, this
            // sets the references back to the default.
            var oldName = refs.First().ActionParam;
            // The lambda hands back the references already found, and the change is limited to the
            // ScreenAliasInstance reference type.
            _crossReferenceRenameService.Value.UpdateNameByCrossReferences<IActionCrossReferenceItem>(
                oldName,
                "",
                _ => refs,
                new[] { CrossReferenceTypes.ScreenAliasInstance.ToString() });
        }

        /// <summary>
        /// True when the project has items flagged for deletion, or when any screen item other than
        /// the active screen is dirty.
        /// </summary>
        private static bool ProjectNeedsToBeSaved()
        {
            var projectManager = ServiceContainerCF.GetService<IProjectManager>();

            if (projectManager.HasItemsFlaggedForDeletion)
            {
                return true;
            }

            var projectItemFinder = ServiceContainerCF.GetService<IProjectItemFinder>();
            // Other dirty screen items count as unsaved; the active screen itself is excluded.
            return projectItemFinder.GetProjectItems(n => n is IScreenDesignerProjectItem && n.IsDirty && n.Name != CommandFacade.Instance.ActiveScreen.Name).Count() > 0;
        }

        private void FindNewAndOldAliasDefinitionName(out string newAliasDefinitionName, out string oldAliasDefinitionName)
        {
            // A value name that exists in the instances but not among the definitions is the new
            // name. A definition name missing from the instances is the old name. Only the first
            // of each is used, so one rename is handled per change.
            var existingAliases = AliasConfiguration.Instances.SelectMany(n => n.Values.Select(x => x.Name)).Distinct();
            var allAliases = AliasConfiguration.Definitions.Select(n => n.Name);

            // Example: definitions {A, B2} and instance values named {A, B} give B for the first
            // out value and B2 for the second.
            newAliasDefinitionName = existingAliases.Except(allAliases).FirstOrDefault();
            oldAliasDefinitionName = allAliases.Except(existingAliases).FirstOrDefault();
        }

        private void UpdateColumnNameOfAliasDefinition()
        {
            // The arguments are passed in crossed order: the first out value, which is the name
            // found only among instance values (B in the example), lands in
            // oldAliasDefinitionColumnName, and the definition name that is missing from the
            // instances (B2) lands in the new name. So the column still named B becomes B2.
            FindNewAndOldAliasDefinitionName(out var oldAliasDefinitionColumnName, out var newAliasDefinitionColumnName);
            var definitionNames = AliasConfiguration.Definitions.Select(n => n.Name);

            // If either name cannot be found from the data, the grid columns are compared with the
            // definitions instead.
            if (string.IsNullOrEmpty(newAliasDefinitionColumnName) || string.IsNullOrEmpty(oldAliasDefinitionColumnName))
            {
                // The fallback overwrites both names with what the grid columns show, and a true
                // result means nothing is renamed.
                if (NoColumnToRename(definitionNames, out newAliasDefinitionColumnName, out oldAliasDefinitionColumnName))
                {
                    return;
                }
            }

            // Columns that are not banded, or whose field name differs, are skipped.
            foreach (var column in _gvwAliasInstance.Columns)
            {
                var columnViewColumn = column as BandedGridColumn;
                if (columnViewColumn == null || columnViewColumn.FieldName.Equals(oldAliasDefinitionColumnName) == false)
                {
                    continue;
                }

                // Caption, FieldName and Name are kept equal, because the add and delete steps
                // match columns by Caption and this loop matches them by FieldName.
                columnViewColumn.Caption = newAliasDefinitionColumnName;
                columnViewColumn.FieldName = newAliasDefinitionColumnName;
                columnViewColumn.Name = newAliasDefinitionColumnName;

                // Only one column is renamed per change.
                return;
            }
        }

        /// <summary>
        /// Opens the help topic for editing instances when help is requested on the instances tab.
        /// </summary>
        private void GoToHelpForAliasInstanceFinished(object sender, HelpEventArgs hlpevent)
        {
            ShowContextualHelp("Screen_Aliases_EditAliasInstances");
        }

        /// <summary>
        /// Opens the help topic for editing definitions when help is requested on the definitions
        /// tab.
        /// </summary>
        private void GoToHelpForAliasDefintionFinished(object sender, HelpEventArgs hlpevent)
        {
            ShowContextualHelp("Screen_Aliases_EditAliasDefinitions");
        }

        #region local helper

        /// <summary>
        /// Example: column field names {Name, A, B} and definitions {A, B2} give new name B2 and
        /// old name B, because Name is the first column and is excluded. The result is false, so B
        /// is renamed to B2.
        /// </summary>
        private bool NoColumnToRename(IEnumerable<string> aliasDefinitionColumnNames, out string newAliasDefinitionColumnName, out string oldAliasDefinitionColumnName)
        {
            var existingColumnNames = _gvwAliasInstance.Columns.OfType<BandedGridColumn>().Select(x => x.FieldName);

            newAliasDefinitionColumnName = aliasDefinitionColumnNames.Except(existingColumnNames).FirstOrDefault();
            // The first column is left out, so the alias name column is never taken as a renamed
            // definition.
            oldAliasDefinitionColumnName = existingColumnNames.Except(aliasDefinitionColumnNames).FirstOrDefault(columnName => columnName != existingColumnNames.First());

            // Returns true, meaning nothing to rename, unless both a new and an old name were
            // found.
            if (string.IsNullOrEmpty(newAliasDefinitionColumnName) == false)
            {
                return string.IsNullOrEmpty(oldAliasDefinitionColumnName);
            }

            return true;
        }

        /// <summary>
        /// Handles CustomDrawCell of the instance view. The three checks are independent, so one
        /// cell can be bold, carry the marker and be red at the same time; a cell without an alias
        /// value is drawn as usual.
        /// </summary>
        private void CustDrawColumnSingleCell(object sender, RowCellCustomDrawEventArgs e)
        {
            if (e.Column == _colAliasName)
            {
                return;
            }

            var aliasValue = AliasHelper.GetAliasValue(e.RowHandle, e.Column, _gvwAliasInstance);

            if (aliasValue == null)
            {
                return;
            }
            if (aliasValue.IsDefault == false)
            {
                DrawFontUnderlineStyleColumnCell(e);
            }
            if (DeviatesFromDefinitionDataType(aliasValue))
            {
                BlinkCell(e);
            }
            if (AliasHelper.IsPeldevioAlias(aliasValue.Value) == false)
            {
                ColumnCellErrorMessage(e);
            }
        }

        #endregion local helper

        private void DrawFontUnderlineStyleColumnCell(CustomDrawEventArgs e)
        {
            // Non-default values are marked by drawing them in the bold header font.
            e.Appearance.Font = _headerFont;
        }

        /// <summary>
        /// Red text marks a value that AliasHelper.IsPeldevioAlias does not recognise.
        /// </summary>
        private void ColumnCellErrorMessage(CustomDrawEventArgs e)
        {
            e.Appearance.ForeColor = _cellErrorForeColor;
        }

        /// <summary>
        /// Shortens the cell text to leave room on the right and draws an orange dot with a "!" on
        /// it. An ArgumentOutOfRangeException raised inside is caught and ignored, and the grid
        /// still draws the cell with its default drawing.
        /// </summary>
        private void BlinkCell( RowCellCustomDrawEventArgs e )
        {
            try
            {
                var textWidth = e.Graphics.MeasureString(e.DisplayText, _columnCellFont).Width;
                // Shortens the text until it fits beside the marker, keeping 25 px on the right.
                // The loop stops when the text is narrower than 7 px or no longer than the "..."
                // suffix. Example: "Temperature" first becomes "Temperat..."; the next pass
                // removes one dot ("Temperat..") and the pass after that gives "Tempera...". So
                // two passes remove one character.
                while (textWidth > 7f && textWidth > e.Bounds.Width - 25 && e.DisplayText.Length > ExclamationNotPresent.Length)
                {
                    if ( e.DisplayText.EndsWith( ExclamationNotPresent ) )
                    {
                        // The suffix is already present, so this drops one of its dots. The else
                        // branch then cuts the last three characters and appends a full "..."
                        // again.
                        e.DisplayText = e.DisplayText.Remove( e.DisplayText.Length - ExclamationNotPresent.Length + 1, 1 );
                    }
                    else
                    {
                        e.DisplayText = e.DisplayText.Remove( e.DisplayText.Length - ExclamationNotPresent.Length, ExclamationNotPresent.Length );
                        e.DisplayText += ExclamationNotPresent;
                    }
                    textWidth = e.Graphics.MeasureString(e.DisplayText, _columnCellFont).Width;
                }

                // A 5 x 5 px dot placed 15 px in from the right edge, a third of the way down the
                // cell and lifted 5 px.
                var rect = new RectangleF(e.Bounds.Right - 15, e.Bounds.Top + e.Bounds.Height / 3f - 5f, 5f, 5f);
                e.Graphics.FillEllipse( _exclamationDotBrush, rect );
                // The "!" is offset by a third of its own width from the dot's left edge, at the
                // dot's top.
                var exclamationSize = e.Graphics.MeasureString(Exclamation, _masterRowFont);
                e.Graphics.DrawString(Exclamation, _masterRowFont, _exclamationBrush, rect.X + exclamationSize.Width / 3f, rect.Y);
                // The outline is drawn last, so the rim lies on top of the fill and the "!".
                e.Graphics.DrawEllipse( Pens.DimGray, rect );
            }
            catch ( ArgumentOutOfRangeException )
            {
            }
        }

        /// <summary>
        /// Handles CustomDrawCell of the definitions view. A default value whose type does not
        /// match the definition's data type gets the marker, and one that is not a recognised alias
        /// is drawn in red.
        /// </summary>
        private void CustDrawColumnMasterRowCell(object sender, RowCellCustomDrawEventArgs e)
        {
            // Negative handles, such as the new-item row, and all columns except the default value
            // are left unchanged.
            if (e.RowHandle < 0 || e.Column != _colDefaultValue)
            {
                return;
            }

            var aliasDefinition = _gvwAliasDefinition.GetRow(e.RowHandle) as AliasDefinition;
            if (aliasDefinition == null)
            {
                return;
            }
            if (aliasDefinition.IsDefaultValueDataTypeMatchingDataType == false)
            {
                BlinkCell( e );
            }
            if (AliasHelper.IsPeldevioAlias(aliasDefinition.DefaultValue) == false)
            {
                ColumnCellErrorMessage(e);
            }
        }

        /// <summary>
        /// One controller serves both grids. It picks the tooltip builder by the grid under the
        /// mouse and leaves e.Info unchanged when nothing is to be shown.
        /// </summary>
        private void OnGridControlToolTipControllerGetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            ToolTipControlInfo info = null;
            var gridControl = e.SelectedControl as PeldevioGridControl;
            if (gridControl == null)
            {
                return;
            }

            // Returns when no view lies under the mouse or when that view is not a GridView.
            if (!(gridControl.GetViewAt(e.ControlMousePosition) is GridView view))
            {
                return;
            }

            // The hit info gives the row handle, column and hit area used by both builders.
            var hit = view.CalcHitInfo(e.ControlMousePosition);
            if (gridControl == _gccScreenAliasInstances)
            {
                info = ToolTipInfoGridCellValue(hit);
            }
            else if (gridControl == _gccAliasDefinition)
            {
                info = ToolTipInfoGridRowCellRowHandle(hit);
            }

            if (info != null)
            {
                e.Info = info;
            }
        }

        /// <summary>
        /// Builds up to three messages, one line each: not the default, data type mismatch, and
        /// unknown alias.
        /// </summary>
        private ToolTipControlInfo ToolTipInfoGridCellValue( GridHitInfo hit )
        {
            var aliasValue = AliasHelper.GetAliasValue(hit.RowHandle, hit.Column, _gvwAliasInstance);

            if (hit.HitTest != GridHitTest.RowCell)
            {
                return null;
            }

            if (aliasValue == null)
            {
                return null;
            }

            var hasError = false;
            var errorMessage = string.Empty;

            if (aliasValue.IsDefault == false)
            {
                errorMessage += string.Format(TextsIde.DeviatesFromDefaultValueFor, aliasValue.Value, aliasValue.Name);
                hasError = true;
            }
            if (DeviatesFromDefinitionDataType(aliasValue))
            {
                if (hasError)
                {
                    errorMessage += Environment.NewLine;
                }

                errorMessage += string.Format(TextsIde.IsNotDefaultTypeFor, aliasValue.Value, aliasValue.Name);
                hasError = true;
            }
            if (AliasHelper.IsPeldevioAlias(aliasValue.Value) == false)
            {
                if (hasError)
                {
                    errorMessage += Environment.NewLine;
                }

                errorMessage += string.Format(TextsIde.TagDoesNotExist, aliasValue.Value);
                hasError = true;
            }

            if (!hasError)
            {
                return null;
            }

            // The row handle is part of the key, so the tooltip is replaced when the mouse moves
            // to another row.
            return new ToolTipControlInfo(aliasValue.Name + hit.RowHandle, errorMessage);
        }

        /// <summary>
        /// Builds up to two messages for a definition row: data type mismatch and unknown alias.
        /// The key joins the definition name and row handle, as in the instance grid.
        /// </summary>
        private ToolTipControlInfo ToolTipInfoGridRowCellRowHandle( GridHitInfo hit )
        {
            if (hit.HitTest != GridHitTest.RowCell)
            {
                return null;
            }

            var aliasDefinition = _gvwAliasDefinition.GetRow(hit.RowHandle) as AliasDefinition;
            if (aliasDefinition == null)
            {
                return null;
            }

            var hasError = false;
            var errorMessage = string.Empty;

            if (aliasDefinition.IsDefaultValueDataTypeMatchingDataType == false)
            {
                errorMessage = string.Format(TextsIde.DeviatesFromDefaultTypeFor, aliasDefinition.DataType, aliasDefinition.DefaultValue);
                hasError = true;
            }
            if (AliasHelper.IsPeldevioAlias(aliasDefinition.DefaultValue) == false)
            {
                if (hasError)
                {
                    errorMessage += Environment.NewLine;
                }

                errorMessage += string.Format(TextsIde.TagDoesNotExist, aliasDefinition.DefaultValue);
                hasError = true;
            }

            return hasError ? new ToolTipControlInfo(aliasDefinition.Name + hit.RowHandle, errorMessage) : null;
        }

        /// <summary>
        /// Definitions are matched by exact, case-sensitive name. Example: a value whose detected
        /// type is X, under a definition with data type Y, returns true.
        /// </summary>
        private bool DeviatesFromDefinitionDataType(AliasValue aliasValue)
        {
            var aliasDefinition = _aliasDefinitions.FirstOrDefault(n => n.Name.Equals(aliasValue.Name));
            if (aliasDefinition == null)
            {
                // Values without a matching definition are never reported.
                return false;
            }
            // A value whose type cannot be determined is not reported as deviating.
            var newAliasDataType = AliasHelper.GetGlobalDataType(aliasValue.Value);
            if (string.IsNullOrEmpty(newAliasDataType))
            {
                return false;
            }
            return newAliasDataType.Equals(aliasDefinition.DataType) == false;
        }

        /// <summary>
        /// Each handler hooked here has a matching unhook in UnregisterEvents.
        /// </summary>
        private void RegisterToEvents()
        {
            _gvwAliasInstance.MasterRowExpanding += OnMasterRowCanExpanding;

            _aliasDefinitions.ItemRemoving += OnAliasDefinitionRemoving;

            _tabOverviewDetail.SelectedPageChanged += OnTabOverviewDetailSelectedPageChanged;

            _startPageDesignerViewControl.ExportButtonClick += OnExportAliasesButtonClick;
            _startPageDesignerViewControl.ImportButtonClick += OnImportAliasesButtonClick;
            _tabAliasInstances.HelpRequested += GoToHelpForAliasInstanceFinished;
            _tabAliasDefinition.HelpRequested += GoToHelpForAliasDefintionFinished;

            _gvwAliasInstance.CellValueChanged += ViewWithNewValueOnCellValueChanged;
            _gvwAliasInstance.CustomDrawCell += CustDrawColumnSingleCell;
            _gvwAliasDefinition.CustomDrawCell += CustDrawColumnMasterRowCell;
            _tooltipController.GetActiveObjectInfo += OnGridControlToolTipControllerGetActiveObjectInfo;
            _aliasInstances.ListChanged += OnScreenAliasInstancesOnListChanged;
            _aliasInstances.ItemRemoving += OnScreenAliasInstancesDataSourceItemRemoving;
            _aliasDefinitions.ListChanged += OnScreenAliasDefinitionsListChanged;
            _chkAliasInheritanceInfo.CheckedChanged += ChkAliasInheritanceInfoChanged;
        }

        /// <summary>
        /// Removes exactly the fifteen handlers that RegisterToEvents adds; the order of the steps
        /// does not matter.
        /// </summary>
        private void UnregisterEvents()
        {
            _gvwAliasInstance.MasterRowExpanding -= OnMasterRowCanExpanding;

            _chkAliasInheritanceInfo.CheckedChanged -= ChkAliasInheritanceInfoChanged;

            _tabOverviewDetail.SelectedPageChanged -= OnTabOverviewDetailSelectedPageChanged;

            _startPageDesignerViewControl.ImportButtonClick -= OnImportAliasesButtonClick;

            _tabAliasDefinition.HelpRequested -= GoToHelpForAliasDefintionFinished;

            _aliasDefinitions.ListChanged -= OnScreenAliasDefinitionsListChanged;

            _tabAliasInstances.HelpRequested -= GoToHelpForAliasInstanceFinished;

            _aliasInstances.ListChanged -= OnScreenAliasInstancesOnListChanged;

            _tooltipController.GetActiveObjectInfo -= OnGridControlToolTipControllerGetActiveObjectInfo;

            _gvwAliasInstance.CellValueChanged -= ViewWithNewValueOnCellValueChanged;

            _gvwAliasInstance.CustomDrawCell -= CustDrawColumnSingleCell;

            _aliasInstances.ItemRemoving -= OnScreenAliasInstancesDataSourceItemRemoving;

            _gvwAliasDefinition.CustomDrawCell -= CustDrawColumnMasterRowCell;

            _aliasDefinitions.ItemRemoving -= OnAliasDefinitionRemoving;

            _startPageDesignerViewControl.ExportButtonClick -= OnExportAliasesButtonClick;
        }

        /// <summary>
        /// Handles CellValueChanged of the instance view. A cell without an alias value is left
        /// alone.
        /// </summary>
        private void ViewWithNewValueOnCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            var aliasValue = AliasHelper.GetAliasValue(e.RowHandle, e.Column, _gvwAliasInstance);

            if (aliasValue == null)
            {
                return;
            }
            // Clearing a cell resets that value to the definition's default; a cell with text
            // keeps what was typed.
            if (!string.IsNullOrEmpty((string)e.Value))
            {
                return;
            }

            // A null or empty new value reaches this line and restores the definition's default
            // value.
            aliasValue.ResetToDefault();
        }

        /// <summary>
        /// The data type column is shown only while the check box is ticked.
        /// </summary>
        private void ChkAliasInheritanceInfoChanged(object sender, EventArgs e)
        {
            _colDataType.Visible = _chkAliasInheritanceInfo.Checked;
        }

        /// <summary>
        /// The check on the band count keeps the alias name band, so the view is never left without
        /// bands.
        /// </summary>
        private void RemoveAliasDefinitionsFromInstancePropertyColumnBand()
        {
            if (_gvwAliasInstance.Bands.Count > 1)
            {
                _gvwAliasInstance.Bands.Remove(_bndPropertyValueColumnBand);
            }
        }

        /// <summary>
        /// Adds the value band at the end; with only the name band left it lands at index 1, where
        /// InstancePropertyColumnBand reads it.
        /// </summary>
        private void AddBandIfNoOther()
        {
            _gvwAliasInstance.Bands.Add(_bndPropertyValueColumnBand);
        }

        /// <summary>
        /// Example: captions {A, B, C} and definitions {A, C} remove column B. Columns are removed
        /// from the view's collection, which also takes them out of the band.
        /// </summary>
        private void DeleteColumnsWithoutDefinition()
        {
            // Columns are matched to definitions by Caption.
            var existingColumnNames = InstancePropertyColumnBand.Columns.OfType<BandedGridColumn>().Select(x => new { ColumnViewColumn = x, Name = x.Caption });

            var columnsWithDefinition = existingColumnNames.Select(column => new { Column = column, DefinitionExists = AliasConfiguration.Definitions.Any(definition => column.Name.Equals(definition.Name)) });

            var gridColumns = columnsWithDefinition.Where(i => i.DefinitionExists == false).Select(i => i.Column.ColumnViewColumn).ToList();

            foreach (var gridColumn in gridColumns)
            {
                _gvwAliasInstance.Columns.Remove(gridColumn);
            }
        }

        /// <summary>
        /// Adds, in definition order, one column for each definition whose name matches no caption
        /// in the value band.
        /// </summary>
        private void AddColumnsForNewDefinitions()
        {
            var definitionsWithColumn = AliasConfiguration.Definitions.Select(definition => new { Definition = definition, ColumnExists = InstancePropertyColumnBand.Columns.OfType<BandedGridColumn>().Any(column => column.Caption.Equals(definition.Name)) });

            var definitionsWithoutColumn = definitionsWithColumn.Where(i => i.ColumnExists == false).Select(i => i.Definition);

            foreach (var aliasDefinition in definitionsWithoutColumn)
            {
                AddColumnForDefinition(aliasDefinition);
            }
        }

        private bool HasMoreDefinitionsThanColumns()
        {
            // Compares the number of definitions with the column count of the value band only. The
            // alias name column is in another band and is not counted.
            return AliasConfiguration.Definitions.Count > InstancePropertyColumnBand.Columns.Count;
        }

        /// <summary>
        /// Same count comparison in the other direction; the result can be true even if a single
        /// column needs deleting.
        /// </summary>
        private bool HasMoreColumnsThanDefinitions()
        {
            return AliasConfiguration.Definitions.Count < InstancePropertyColumnBand.Columns.Count;
        }

        /// <summary>
        /// On the instances tab, the add and delete buttons and the instance grid are enabled only
        /// while at least one definition exists.
        /// </summary>
        private void UpdateButtons()
        {
            if (_aliasDefinitions == null)
            {
                return;
            }

            var hasDefinitions = _aliasDefinitions.Count > 0;
            _startPageDesignerViewControl.AddButton.Enabled = hasDefinitions;
            _startPageDesignerViewControl.DeleteButton.Enabled = hasDefinitions;
            // Without definitions, no instance can be added or deleted and the instance grid is
            // disabled.
            _gccScreenAliasInstances.Enabled = hasDefinitions;
        }

        /// <summary>
        /// Builds a sortable value column whose field name equals the definition name, so the grid
        /// reads the instance's value through that name.
        /// </summary>
        private PeldevioGridColumn CreateColumnViewColumn(string columnName)
        {
            // Same minimum width as the columns of the definition grid. VisibleIndex appends the
            // new column after all existing ones.
            const int value = 90;
            const bool visible = true;
            const DefaultBoolean allowSort = DefaultBoolean.True;

            var columnViewColumn = new PeldevioGridColumn
            {
                Caption = columnName,
                Name = columnName,
                FieldName = columnName,
                Visible = visible,
                VisibleIndex = _gvwAliasInstance.Columns.Count,
                MinWidth = value,
                OptionsColumn = { AllowSort = allowSort },
                FilterMode = ColumnFilterMode.DisplayText
            };

            return columnViewColumn;
        }

        /// <summary>
        /// Import flow: reset the helper's flags, run the import service with the current aliases,
        /// save the options, and then, unless cancelled, apply the imported list under a progress
        /// task and refresh the grid.
        /// </summary>
        private void OnImportAliasesButtonClick(object sender, EventArgs eventArgs)
        {
            var importService = ServiceContainerCF.GetServiceSafe<IImportService>();
            if (importService == null)
            {
                return;
            }

            var importManager = new ImportManagerImpl(typeof(AliasItemImportExportInfo));
            // Clears the cancel state left by a previous import before starting.
            GetAliasImportExportHelper.isDefaultInstance = false;
            GetAliasImportExportHelper.structVarsAllowedLikeTags.Clear();
            // The current aliases are passed in so the import can compare incoming items with
            // existing ones.
            IList<AliasItemImportExportInfo> aliasItems = AliasImportExportHelper.ConvertToAliasItemImportExportInfoList(AliasConfiguration);

            // Only the returned list and the imported and skipped counts are used;
            // CheckAliasExists is the validation callback for each imported item.
            var (list, importedCount, skippedCount, _, _, _) = importService.Import<AliasItemImportExportInfo>(aliasItems, new string[0], importManager, null, CheckAliasExists, null, ScreenAliasImportOptions, AliasImportExportHelper.GetInstanceNameFromDict, AliasImportExportHelper.GetInstanceNameFromDict, AliasImportExportHelper.SetInstanceNameInDict);

            // Import modules are cleared and the options are saved whatever the import returned.
            RemoveImportModules();
            _fileSettingsService.Value.SaveUserSettings(ScreenAliasImportOptions);

            // A null list ends the import without showing results.
            if (list == null)
            {
                return;
            }

            // When the helper set isDefaultInstance during the import, the results are shown but
            // the configuration is left unchanged.
            importService.ShowImportResults(importedCount, skippedCount, GetAliasImportExportHelper.isDefaultInstance);
            if (GetAliasImportExportHelper.isDefaultInstance)
            {
                return;
            }

            // The task is opened only around the configuration update, not around the tag check
            // that follows.
            var task = _informationProgressService.Value.BeginTask(TextsIde.UpdatingAliasesAndInstances, false, null, true);
            try
            {
                AliasImportExportHelper.ImportConfiguration(list, AliasConfiguration);
            }
            finally
            {
                // BeginTask may return null, so the task is disposed only when one was created.
                if (task != null)
                {
                    ((IDisposable)task).Dispose();
                }
            }

            // Instances are updated after the remaining aliases are imported, and the grid is
            // refreshed last.
            GetAliasImportExportHelper.AddUnknownTagNamesToProjectAfterUserConfirmation(AliasConfiguration.Instances);

            RefreshAliasInstancesDataSource();
        }

        /// <summary>
        /// Validation callback for the import service. The ref arguments are passed on so the
        /// helper can change the item data and set the error message, and its return value is the
        /// result.
        /// </summary>
        private bool CheckAliasExists(ref Dictionary<string, string> dataInfo, ref string errorMessage, string importName)
        {
            return GetAliasImportExportHelper.ValidateImportDependencies(ref dataInfo, ref errorMessage, importName, AliasConfiguration);
        }

        /// <summary>
        /// Converts the configuration to export items, runs the export service, then saves the
        /// export options that the dialog may have changed.
        /// </summary>
        private void OnExportAliasesButtonClick(object sender, EventArgs eventArgs)
        {
            var exportService = ServiceContainerCF.GetServiceSafe<IExportService>();
            if (exportService == null)
            {
                return;
            }

            var aliasItems = AliasImportExportHelper.ConvertToAliasItemImportExportInfoList(AliasConfiguration);

            // The export columns are taken from the keys of the first item. With no aliases, no
            // column names are passed.
            exportService.Export(aliasItems, aliasItems.FirstOrDefault()?.Keys.ToArray(), _columnChooiceDialogOptions, ScreenAliasExportOptions);

            _fileSettingsService.Value.SaveUserSettings(ScreenAliasExportOptions);
        }

        private void RemoveImportModules()
        {
            // The module list is emptied before the reference is dropped, so anyone else holding
            // the list also sees it empty.
            _importManagerService.Value.ImportModules.Clear();
            _importManagerService.Value.ImportModules = null;
        }

        /// <summary>
        /// Disposes the container of grids, tooltip controller and binding sources, then unhooks
        /// events if InitializeView ran.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _components?.Dispose();

                // Runs when the events were hooked by InitializeView, so the alias lists and views
                // no longer call into this control.
                if (_aliasInstances != null && _aliasDefinitions != null)
                {
                    UnregisterEvents();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree and applies localized text and layout through the resource
        /// manager. The instance view gets the alias name band and the value band, and the
        /// definitions view gets one band with name, default value and data type. Each BeginInit or
        /// SuspendLayout call is closed by its EndInit or ResumeLayout at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this._components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScreenAliasDesignerPageControl));
            this._dataConnectionDataSourcesObserver = new GloballyAvailableDataSourcesObserver();
            this._repositoryItemPopupContainerEdit1 = new DataConnectionGridCombobox();
            this._colAliasName = new PeldevioGridColumn();
            this._gccAliasInstances = new PeldevioGridControl(this._components);
            this._gvwGridInstances = new PeldevioGridRowSelectionView();
            this._tabOverviewDetail = new XtraTabControl();
            this._tabAliasDefinition = new XtraTabPage();
            this._grpAliasInheritance = new GroupBox();
            this._chkAliasInheritanceInfo = new CheckBox();
            this._gccAliasDefinition = new PeldevioGridControl(this._components);
            this._gvwAliasDefinition = new PeldevioGridCellSelectionView();
            this._bndGroupHeaderProperties = new GridBand();
            this._colName = new PeldevioGridColumn();
            this._colDefaultValue = new PeldevioGridColumn();
            this._colDataType = new PeldevioGridColumn();
            this._rpsComboColumnDataType = new RepositoryItemComboBox();
            this._tooltipController = new ToolTipController(this._components);
            this._detailDesignerViewControl = new DesignerViewControl();
            this._startPageDesignerViewControl = new DesignerViewControl();
            this._tabAliasInstances = new XtraTabPage();
            this._gccScreenAliasInstances = new PeldevioGridControl(this._components);
            this._gvwAliasInstance = new PeldevioGridRowSelectionView();
            this._bndGroupAliasGridBand = new GridBand();
            this._bndPropertyValueColumnBand = new GridBand();
            this._rpsEditTags1 = new DataConnectionGridCombobox();
            this._bindingSource = new BindingSource(this._components);
            this._bindingSourceAliasDefinitions = new BindingSource(this._components);
            this._bandPropertyValue = new GridBand();
            ((ISupportInitialize)(this._repositoryItemPopupContainerEdit1)).BeginInit();
            ((ISupportInitialize)(this._gccAliasInstances)).BeginInit();
            ((ISupportInitialize)(this._gvwGridInstances)).BeginInit();
            ((ISupportInitialize)(this._tabOverviewDetail)).BeginInit();
            this._tabOverviewDetail.SuspendLayout();
            this._tabAliasDefinition.SuspendLayout();
            this._grpAliasInheritance.SuspendLayout();
            ((ISupportInitialize)(this._gccAliasDefinition)).BeginInit();
            ((ISupportInitialize)(this._gvwAliasDefinition)).BeginInit();
            ((ISupportInitialize)(this._rpsComboColumnDataType)).BeginInit();
            this._tabAliasInstances.SuspendLayout();
            ((ISupportInitialize)(this._gccScreenAliasInstances)).BeginInit();
            ((ISupportInitialize)(this._gvwAliasInstance)).BeginInit();
            ((ISupportInitialize)(this._rpsEditTags1)).BeginInit();
            ((ISupportInitialize)(this._bindingSource)).BeginInit();
            ((ISupportInitialize)(this._bindingSourceAliasDefinitions)).BeginInit();
            this.SuspendLayout();
            // 
            // _repositoryItemPopupContainerEdit1
            // 
            resources.ApplyResources(this._repositoryItemPopupContainerEdit1, "_repositoryItemPopupContainerEdit1");
            this._repositoryItemPopupContainerEdit1.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this._repositoryItemPopupContainerEdit1.CloseOnLostFocus = false;
            this._repositoryItemPopupContainerEdit1.CloseOnOuterMouseClick = false;
            this._repositoryItemPopupContainerEdit1.Name = "_repositoryItemPopupContainerEdit1";
            this._repositoryItemPopupContainerEdit1.TextEditStyle = TextEditStyles.Standard;
            this._repositoryItemPopupContainerEdit1.DataSourcesObserver = this._dataConnectionDataSourcesObserver;
            // 
            // _colAliasName
            // 
            resources.ApplyResources(this._colAliasName, "_colAliasName");
            this._colAliasName.CustomDataType = null;
            this._colAliasName.FieldName = "Name";
            this._colAliasName.MinWidth = 35;
            this._colAliasName.Name = "_colAliasName";
            // 
            // _gccAliasInstances
            // 
            this._gccAliasInstances.AllowAddNewRow = true;
            this._gccAliasInstances.AllowDeleteRow = true;
            this._gccAliasInstances.AllowEditRow = true;
            this._gccAliasInstances.AutoCommitAllRows = false;
            this._gccAliasInstances.DesignerLoaderHost = null;
            this._gccAliasInstances.EmbeddedNavigator.Name = "";
            resources.ApplyResources(this._gccAliasInstances, "_gccAliasInstances");
            this._gccAliasInstances.LookAndFeel.SkinName = "Office 2013 High Contrast";
            this._gccAliasInstances.LookAndFeel.UseDefaultLookAndFeel = false;
            this._gccAliasInstances.MainView = this._gvwGridInstances;
            this._gccAliasInstances.Name = "_gccAliasInstances";
            this._gccAliasInstances.ViewCollection.AddRange(new BaseView[] {
            this._gvwGridInstances});
            // 
            // _gvwGridInstances
            // 
            this._gvwGridInstances.Appearance.EvenRow.BackColor = Color.FromArgb(255, 248, 248, 248);
            this._gvwGridInstances.Appearance.EvenRow.BackColor2 = Color.GhostWhite;
            this._gvwGridInstances.Appearance.EvenRow.GradientMode = LinearGradientMode.ForwardDiagonal;
            this._gvwGridInstances.Appearance.EvenRow.Options.UseBackColor = true;
            this._gvwGridInstances.Appearance.FocusedCell.BackColor = Color.FromArgb(204, 220, 237);
            this._gvwGridInstances.Appearance.FocusedCell.ForeColor = Color.FromArgb(230, 231, 232);
            this._gvwGridInstances.Appearance.FocusedCell.Options.UseBackColor = true;
            this._gvwGridInstances.Appearance.FocusedCell.Options.UseForeColor = true;
            this._gvwGridInstances.Appearance.FocusedRow.BackColor = Color.FromArgb(204, 220, 237);
            this._gvwGridInstances.Appearance.FocusedRow.ForeColor = Color.FromArgb(230, 231, 232);
            this._gvwGridInstances.Appearance.FocusedRow.Options.UseBackColor = true;
            this._gvwGridInstances.Appearance.FocusedRow.Options.UseForeColor = true;
            this._gvwGridInstances.Appearance.SelectedRow.BackColor = Color.FromArgb(204, 220, 237);
            this._gvwGridInstances.Appearance.SelectedRow.ForeColor = Color.FromArgb(230, 231, 232);
            this._gvwGridInstances.Appearance.SelectedRow.Options.UseBackColor = true;
            this._gvwGridInstances.Appearance.SelectedRow.Options.UseForeColor = true;
            this._gvwGridInstances.GridControl = this._gccAliasInstances;
            this._gvwGridInstances.HorzScrollStep = 35;
            this._gvwGridInstances.Name = "_gvwGridInstances";
            // 
            // _tabOverviewDetail
            // 
            resources.ApplyResources(this._tabOverviewDetail, "_tabOverviewDetail");
            this._tabOverviewDetail.Name = "_tabOverviewDetail";
            this._tabOverviewDetail.SelectedTabPage = this._tabAliasDefinition;
            this._tabOverviewDetail.TabPages.AddRange(new XtraTabPage[] {
            this._tabAliasDefinition,
            this._tabAliasInstances});
            // 
            // _tabAliasDefinition
            // 
            this._tabAliasDefinition.Controls.Add(this._grpAliasInheritance);
            this._tabAliasDefinition.Controls.Add(this._gccAliasDefinition);
            this._tabAliasDefinition.Controls.Add(this._detailDesignerViewControl);
            this._tabAliasDefinition.Name = "_tabAliasDefinition";
            resources.ApplyResources(this._tabAliasDefinition, "_tabAliasDefinition");
            // 
            // _grpAliasInheritance
            // 
            this._grpAliasInheritance.Controls.Add(this._chkAliasInheritanceInfo);
            resources.ApplyResources(this._grpAliasInheritance, "_grpAliasInheritance");
            this._grpAliasInheritance.Name = "_grpAliasInheritance";
            this._tooltipController.SetSuperTip(this._grpAliasInheritance, ((SuperToolTip)(resources.GetObject("_grpAliasInheritance.SuperTip"))));
            this._grpAliasInheritance.TabStop = false;
            // 
            // _chkAliasInheritanceInfo
            // 
            resources.ApplyResources(this._chkAliasInheritanceInfo, "_chkAliasInheritanceInfo");
            this._chkAliasInheritanceInfo.Name = "_chkAliasInheritanceInfo";
            this._tooltipController.SetSuperTip(this._chkAliasInheritanceInfo, ((SuperToolTip)(resources.GetObject("_chkAliasInheritanceInfo.SuperTip"))));
            this._chkAliasInheritanceInfo.UseVisualStyleBackColor = true;
            // 
            // _bndGroupAliasGridBand
            // 
            resources.ApplyResources(this._bndGroupAliasGridBand, "_bndGroupAliasGridBand");
            this._bndGroupAliasGridBand.Columns.Add(this._colAliasName);
            // 
            // _bndPropertyValueColumnBand
            // 
            resources.ApplyResources(this._bndPropertyValueColumnBand, "_bndPropertyValueColumnBand");
            // 
            // _rpsEditTags1
            // 
            resources.ApplyResources(this._rpsEditTags1, "_rpsEditTags1");
            this._rpsEditTags1.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this._rpsEditTags1.CloseOnLostFocus = false;
            this._rpsEditTags1.CloseOnOuterMouseClick = false;
            this._rpsEditTags1.Name = "_rpsEditTags1";
            this._rpsEditTags1.TextEditStyle = TextEditStyles.Standard;
            this._rpsEditTags1.DataSourcesObserver = this._dataConnectionDataSourcesObserver;
            // 
            // _bandPropertyValue
            // 
            resources.ApplyResources(this._bandPropertyValue, "_bandPropertyValue");
            // 
            // _bndGroupHeaderProperties
            // 
            resources.ApplyResources(this._bndGroupHeaderProperties, "_bndGroupHeaderProperties");
            this._bndGroupHeaderProperties.Columns.Add(this._colName);
            this._bndGroupHeaderProperties.Columns.Add(this._colDefaultValue);
            this._bndGroupHeaderProperties.Columns.Add(this._colDataType);
            // 
            // _colName
            // 
            resources.ApplyResources(this._colName, "_colName");
            this._colName.CustomDataType = null;
            this._colName.FieldName = "Name";
            this._colName.MinWidth = 90;
            this._colName.Name = "_colName";
            // 
            // _colDefaultValue
            // 
            resources.ApplyResources(this._colDefaultValue, "_colDefaultValue");
            this._colDefaultValue.ColumnEdit = this._repositoryItemPopupContainerEdit1;
            this._colDefaultValue.CustomDataType = null;
            this._colDefaultValue.FieldName = "Value";
            this._colDefaultValue.MinWidth = 90;
            this._colDefaultValue.Name = "_colDefaultValue";
            // 
            // _colDataType
            // 
            resources.ApplyResources(this._colDataType, "_colDataType");
            this._colDataType.ColumnEdit = this._rpsComboColumnDataType;
            this._colDataType.CustomDataType = null;
            this._colDataType.FieldName = "DataType";
            this._colDataType.MinWidth = 90;
            this._colDataType.Name = "_colDataType";
            // 
            // _rpsComboColumnDataType
            // 
            resources.ApplyResources(this._rpsComboColumnDataType, "_rpsComboColumnDataType");
            this._rpsComboColumnDataType.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this._rpsComboColumnDataType.Name = "_rpsComboColumnDataType";
            // 
            // _tooltipController
            // 
            this._tooltipController.Appearance.BackColor = Color.WhiteSmoke;
            this._tooltipController.Appearance.ForeColor = Color.FromArgb(50, 50, 50);
            this._tooltipController.Appearance.Options.UseBackColor = true;
            this._tooltipController.Appearance.Options.UseForeColor = true;
            // 
            // _detailDesignerViewControl
            // 
            resources.ApplyResources(this._detailDesignerViewControl, "_detailDesignerViewControl");
            this._detailDesignerViewControl.DesignerBase = null;
            this._detailDesignerViewControl.DesignerViewSerializationManager = null;
            this._detailDesignerViewControl.GridControl = null;
            this._detailDesignerViewControl.Name = "_detailDesignerViewControl";
            this._detailDesignerViewControl.ShowExtraButton = false;
            this._detailDesignerViewControl.ShowImportExportButtons = false;
            this._detailDesignerViewControl.ShowSettingsButton = false;
            this._tooltipController.SetSuperTip(this._detailDesignerViewControl, ((SuperToolTip)(resources.GetObject("_detailDesignerViewControl.SuperTip"))));
            // 
            // _startPageDesignerViewControl
            // 
            resources.ApplyResources(this._startPageDesignerViewControl, "_startPageDesignerViewControl");
            this._startPageDesignerViewControl.DesignerBase = null;
            this._startPageDesignerViewControl.DesignerViewSerializationManager = null;
            this._startPageDesignerViewControl.GridControl = null;
            this._startPageDesignerViewControl.Name = "_startPageDesignerViewControl";
            this._startPageDesignerViewControl.ShowExtraButton = false;
            this._startPageDesignerViewControl.ShowImportExportButtons = true;
            this._startPageDesignerViewControl.ShowSettingsButton = false;
            this._tooltipController.SetSuperTip(this._startPageDesignerViewControl, ((SuperToolTip)(resources.GetObject("_startPageDesignerViewControl.SuperTip"))));
            // 
            // _tabAliasInstances
            // 
            this._tabAliasInstances.Controls.Add(this._gccScreenAliasInstances);
            this._tabAliasInstances.Controls.Add(this._startPageDesignerViewControl);
            this._tabAliasInstances.Name = "_tabAliasInstances";
            resources.ApplyResources(this._tabAliasInstances, "_tabAliasInstances");
            // 
            // _gccScreenAliasInstances
            // 
            this._gccScreenAliasInstances.AllowAddNewRow = true;
            this._gccScreenAliasInstances.AllowDeleteRow = true;
            this._gccScreenAliasInstances.AllowEditRow = true;
            this._gccScreenAliasInstances.AutoCommitAllRows = false;
            this._gccScreenAliasInstances.DesignerLoaderHost = null;
            resources.ApplyResources(this._gccScreenAliasInstances, "_gccScreenAliasInstances");
            this._gccScreenAliasInstances.EmbeddedNavigator.Name = "";
            this._gccScreenAliasInstances.LookAndFeel.SkinName = "Office 2013 High Contrast";
            this._gccScreenAliasInstances.LookAndFeel.UseDefaultLookAndFeel = false;
            this._gccScreenAliasInstances.MainView = this._gvwAliasInstance;
            this._gccScreenAliasInstances.Name = "_gccScreenAliasInstances";
            this._gccScreenAliasInstances.RepositoryItems.AddRange(new RepositoryItem[] {
            this._rpsEditTags1});
            this._gccScreenAliasInstances.ToolTipController = this._tooltipController;
            this._gccScreenAliasInstances.ViewCollection.AddRange(new BaseView[] {
            this._gvwAliasInstance});
            // 
            // _gvwAliasInstance
            // 
            this._gvwAliasInstance.Appearance.EvenRow.BackColor = Color.FromArgb(255, 248, 248, 248);
            this._gvwAliasInstance.Appearance.EvenRow.BackColor2 = Color.GhostWhite;
            this._gvwAliasInstance.Appearance.EvenRow.GradientMode = LinearGradientMode.ForwardDiagonal;
            this._gvwAliasInstance.Appearance.EvenRow.Options.UseBackColor = true;
            this._gvwAliasInstance.Appearance.FocusedCell.BackColor = Color.FromArgb(204, 220, 237);
            this._gvwAliasInstance.Appearance.FocusedCell.ForeColor = Color.FromArgb(230, 231, 232);
            this._gvwAliasInstance.Appearance.FocusedCell.Options.UseBackColor = true;
            this._gvwAliasInstance.Appearance.FocusedCell.Options.UseForeColor = true;
            this._gvwAliasInstance.Appearance.FocusedRow.BackColor = Color.FromArgb(204, 220, 237);
            this._gvwAliasInstance.Appearance.FocusedRow.ForeColor = Color.FromArgb(230, 231, 232);
            this._gvwAliasInstance.Appearance.FocusedRow.Options.UseBackColor = true;
            this._gvwAliasInstance.Appearance.FocusedRow.Options.UseForeColor = true;
            this._gvwAliasInstance.Appearance.SelectedRow.BackColor = Color.FromArgb(204, 220, 237);
            this._gvwAliasInstance.Appearance.SelectedRow.ForeColor = Color.FromArgb(230, 231, 232);
            this._gvwAliasInstance.Appearance.SelectedRow.Options.UseBackColor = true;
            this._gvwAliasInstance.Appearance.SelectedRow.Options.UseForeColor = true;
            this._gvwAliasInstance.Bands.AddRange(new GridBand[] {
            this._bndGroupAliasGridBand,
            this._bndPropertyValueColumnBand});
            this._gvwAliasInstance.Columns.AddRange(new BandedGridColumn[] {
            this._colAliasName});
            this._gvwAliasInstance.FireSelectionDoneOnDoubleClick = false;
            this._gvwAliasInstance.GridControl = this._gccScreenAliasInstances;
            this._gvwAliasInstance.HorzScrollStep = 35;
            this._gvwAliasInstance.Name = "_gvwAliasInstance";
            this._gvwAliasInstance.OptionsView.ColumnAutoWidth = false;
            this._gvwAliasInstance.OptionsView.ShowDetailButtons = false;
            // 
            // _gccAliasDefinition
            // 
            this._gccAliasDefinition.AllowAddNewRow = true;
            this._gccAliasDefinition.AllowDeleteRow = true;
            this._gccAliasDefinition.AllowEditRow = true;
            this._gccAliasDefinition.AutoCommitAllRows = false;
            this._gccAliasDefinition.DesignerLoaderHost = null;
            resources.ApplyResources(this._gccAliasDefinition, "_gccAliasDefinition");
            this._gccAliasDefinition.EmbeddedNavigator.Name = "";
            this._gccAliasDefinition.LookAndFeel.SkinName = "Office 2013 High Contrast";
            this._gccAliasDefinition.LookAndFeel.UseDefaultLookAndFeel = false;
            this._gccAliasDefinition.MainView = this._gvwAliasDefinition;
            this._gccAliasDefinition.Name = "_gccAliasDefinition";
            this._gccAliasDefinition.RepositoryItems.AddRange(new RepositoryItem[] {
            this._repositoryItemPopupContainerEdit1,
            this._rpsComboColumnDataType});
            this._gccAliasDefinition.ToolTipController = this._tooltipController;
            this._gccAliasDefinition.ViewCollection.AddRange(new BaseView[] {
            this._gvwAliasDefinition});
            // 
            // _gvwAliasDefinition
            // 
            this._gvwAliasDefinition.Appearance.EvenRow.BackColor = Color.FromArgb(255, 248, 248, 248);
            this._gvwAliasDefinition.Appearance.EvenRow.BackColor2 = Color.GhostWhite;
            this._gvwAliasDefinition.Appearance.EvenRow.GradientMode = LinearGradientMode.ForwardDiagonal;
            this._gvwAliasDefinition.Appearance.EvenRow.Options.UseBackColor = true;
            this._gvwAliasDefinition.Appearance.FocusedCell.BackColor = Color.FromArgb(204, 220, 237);
            this._gvwAliasDefinition.Appearance.FocusedCell.ForeColor = Color.FromArgb(230, 231, 232);
            this._gvwAliasDefinition.Appearance.FocusedCell.Options.UseBackColor = true;
            this._gvwAliasDefinition.Appearance.FocusedCell.Options.UseForeColor = true;
            this._gvwAliasDefinition.Appearance.FocusedRow.BackColor = Color.FromArgb(204, 220, 237);
            this._gvwAliasDefinition.Appearance.FocusedRow.ForeColor = Color.FromArgb(230, 231, 232);
            this._gvwAliasDefinition.Appearance.FocusedRow.Options.UseBackColor = true;
            this._gvwAliasDefinition.Appearance.FocusedRow.Options.UseForeColor = true;
            this._gvwAliasDefinition.Appearance.SelectedRow.BackColor = Color.FromArgb(204, 220, 237);
            this._gvwAliasDefinition.Appearance.SelectedRow.ForeColor = Color.FromArgb(230, 231, 232);
            this._gvwAliasDefinition.Appearance.SelectedRow.Options.UseBackColor = true;
            this._gvwAliasDefinition.Appearance.SelectedRow.Options.UseForeColor = true;
            this._gvwAliasDefinition.Bands.AddRange(new GridBand[] {
            this._bndGroupHeaderProperties});
            this._gvwAliasDefinition.Columns.AddRange(new BandedGridColumn[] {
            this._colName,
            this._colDefaultValue,
            this._colDataType});
            this._gvwAliasDefinition.FireSelectionDoneOnDoubleClick = false;
            this._gvwAliasDefinition.GridControl = this._gccAliasDefinition;
            this._gvwAliasDefinition.HorzScrollStep = 35;
            this._gvwAliasDefinition.Name = "_gvwAliasDefinition";
            // 
            // ScreenAliasDesignerPageControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._tabOverviewDetail);
            this.Name = "ScreenAliasDesignerPageControl";
            this._tooltipController.SetSuperTip(this, ((SuperToolTip)(resources.GetObject("ScreenAliasDesignerPageControl.SuperTip"))));
            ((ISupportInitialize)(this._repositoryItemPopupContainerEdit1)).EndInit();
            ((ISupportInitialize)(this._gccAliasInstances)).EndInit();
            ((ISupportInitialize)(this._gvwGridInstances)).EndInit();
            ((ISupportInitialize)(this._tabOverviewDetail)).EndInit();
            this._tabOverviewDetail.ResumeLayout(false);
            this._tabAliasDefinition.ResumeLayout(false);
            this._tabAliasDefinition.PerformLayout();
            this._grpAliasInheritance.ResumeLayout(false);
            this._grpAliasInheritance.PerformLayout();
            ((ISupportInitialize)(this._gccAliasDefinition)).EndInit();
            ((ISupportInitialize)(this._gvwAliasDefinition)).EndInit();
            ((ISupportInitialize)(this._rpsComboColumnDataType)).EndInit();
            this._tabAliasInstances.ResumeLayout(false);
            this._tabAliasInstances.PerformLayout();
            ((ISupportInitialize)(this._gccScreenAliasInstances)).EndInit();
            ((ISupportInitialize)(this._gvwAliasInstance)).EndInit();
            ((ISupportInitialize)(this._rpsEditTags1)).EndInit();
            ((ISupportInitialize)(this._bindingSource)).EndInit();
            ((ISupportInitialize)(this._bindingSourceAliasDefinitions)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
