/*
 * Manages the entries in the designer's add-button popup menu and the control's subscriptions to
 * services and the project. Per-data-source entries are built by AddButton, tagged with a
 * ButtonTag that holds the data source name and button type, and found again through FindButtons,
 * which is how the rename and delete paths locate them. The Add/Remove listener methods come in
 * pairs that attach and detach the same handler methods. The handlers refresh grid column
 * visibility and the OPC UA namespace band when audit logging or the server state changes.
 */
using Core.Api.Service;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using log4net;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Controls.Grid;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Event;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.OpcUaClient;
using Peldevio.ApplicationFramework.Tools.OpcUaServer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
  public partial class TagsControl : MultiControllersDesignerPageControl
  {
    /// <summary>
    /// Adds a Sync entry only for OPC UA client containers, and only while the project has
    /// structured tags enabled. The entry is enabled only if at least one global structured tag
    /// instance has tags that belong to this container. Otherwise it is added disabled.
    /// </summary>
    private void DataConfigurationService_OpcClientDataSourceStructureChanged(
      IDataSourceContainer dataSourceContainer)
    {
      bool needsSyncButton;
      if (this._projectManager.Value.Project.StructuredTagsEnabled)
        needsSyncButton = dataSourceContainer.DataSourceType == DataSourceType.OpcUaClient;
      else
        needsSyncButton = false;
      if (!needsSyncButton)
        return;
      ((BarItem) this.AddButton(dataSourceContainer.Name, new Action<object, ItemClickEventArgs>(this.DeleteUnusedTagsForContextDynamicRoutedEvent), TagsControl.ButtonType.Sync)).Enabled = Enumerable.Any<IStructuredTagInstance>(Enumerable.OfType<IStructuredTagInstance>(((IOpcClientServiceCF) ServiceContainerCF.GetService<IOpcClientServiceIde>()).GlobalController.GlobalStructuredTags), (Func<IStructuredTagInstance, bool>) (t => this.TagsInStructuredTagInstanceBelongsToDataSourceContainer(t, dataSourceContainer)));
    }

    private void AddStructuredTagSoicButton(IDataSourceContainer dataSourceContainer)
    {
      // Containers that fail the structured tag filters get no entry at all, and the drop-down
      // arrow is left unchanged.
      if (!this.DoesDataSourceContainerMatchStructuredTagFilters(dataSourceContainer))
        return;
      this.AddButton(dataSourceContainer.Name, new Action<object, ItemClickEventArgs>(this.ButtonClick), TagsControl.ButtonType.StructuredTag);
      // The popup already starts with the plain add-row entry (m_btnAddTag, added by the
      // constructor), so only the arrow, hidden by SetExportButtons, is shown to reach the new entry.
      this.designerViewControl.AddButton.DropDownArrowStyle = DropDownArrowStyle.Show;
    }

    /// <summary>
    /// Builds one popup entry for a data source. The ButtonTag stored in Tag is what FindButtons
    /// later matches on, so every entry meant to follow renames and deletions must be created here.
    /// </summary>
    private BarButtonItem AddButton(
      string dataSourceName,
      Action<object, ItemClickEventArgs> clickEvent,
      TagsControl.ButtonType buttonType)
    {
      string caption = TagsControl.CreateCaptionForDataSourceContainer(dataSourceName, buttonType);
      string name = TagsControl.CreateNameForDataSourceContainer(dataSourceName, buttonType);
      BarButtonItem barButtonItem = new BarButtonItem(this.designerViewControl.AddButtonBarManager, caption);
      ((BarItem) barButtonItem).Name = name;
      ((BarItem) barButtonItem).Tag = (object) new TagsControl.ButtonTag(dataSourceName, buttonType);
      ((PopupMenuBase) this.designerViewControl.AddButtonPopupMenu).AddItem((BarItem) barButtonItem);
      ((BarItem) barButtonItem).ItemClick += (ItemClickEventHandler) ((_, __) => clickEvent(_, __));
      return barButtonItem;
    }

    /// <summary>
    /// Sync entries get the synchronize text, and every other button type gets the
    /// add-tags-from-server text, each formatted with the data source name.
    /// </summary>
    private static string CreateCaptionForDataSourceContainer(string dataSourceName, TagsControl.ButtonType type) => type != TagsControl.ButtonType.Sync ? string.Format(TextsIde.TagControlAddTagsFromOPCServer, dataSourceName) : string.Format(TextsIde.TagsControlSynchronize, dataSourceName);

    private static string CreateNameForDataSourceContainer(
      string dataSourceName,
      TagsControl.ButtonType type)
    {
      // The name is a type prefix plus the data source name, for example
      // "SYNCHRONIZE_BUTTON_NAME_" + "Plc1" gives "SYNCHRONIZE_BUTTON_NAME_Plc1". It is rebuilt
      // with the same prefix when the data source is renamed.
      return type != TagsControl.ButtonType.Sync ? "STRUCTURED_TAG_SOIC_BUTTON_NAME_" + dataSourceName : "SYNCHRONIZE_BUTTON_NAME_" + dataSourceName;
    }

    private void RemoveButtonFromDataSourceContainerIfItGetsDeleted(
      IDataSourceContainer dataSourceContainer)
    {
      // FindButtons is lazy and reads ItemLinks as it goes, so its results are copied with ToArray
      // below before any link is removed; removing links during enumeration would change the
      // collection being read.
      IEnumerable<BarButtonItem> ret = this.FindButtons((Func<TagsControl.ButtonTag, bool>) (t => t.ControllerName == dataSourceContainer.Name));
      ((PopupMenuBase) this.designerViewControl.AddButtonPopupMenu).BeginUpdate();
      // BeginUpdate/EndUpdate batch the removals, and the finally block ends the update even if a
      // removal throws.
      try
      {
        foreach (BarButtonItem barButtonItem in Enumerable.ToArray<BarButtonItem>(ret))
        {
          // Only the popup link is removed; the BarButtonItem object is not disposed here.
          BarItemLink barItemLink = ((IEnumerable<BarItemLink>) ((PopupMenuBase) this.designerViewControl.AddButtonPopupMenu).ItemLinks).FirstOrDefault<BarItemLink>((Func<BarItemLink, bool>) (x => x.Item == barButtonItem));
          if (barItemLink != null)
            ((PopupMenuBase) this.designerViewControl.AddButtonPopupMenu).ItemLinks.Remove(barItemLink);
        }
      }
      finally
      {
        ((PopupMenuBase) this.designerViewControl.AddButtonPopupMenu).EndUpdate();
      }
      // Once exactly one link remains, the popup is emptied and the arrow style is reset to
      // default. With any other count the menu is left as it is.
      if (((PopupMenuBase) this.designerViewControl.AddButtonPopupMenu).ItemLinks.Count != 1)
        return;
      ((PopupMenuBase) this.designerViewControl.AddButtonPopupMenu).ItemLinks.Clear();
      this.designerViewControl.AddButton.DropDownArrowStyle = DropDownArrowStyle.Default;
    }

    private void UpdateButtonNameAndTagIfDataSourceNameChanges(string oldName, string newName)
    {
      // Only the Name, Caption and tag of each entry change, not the ItemLinks collection, so the
      // lazy FindButtons sequence can be read while updating.
      using (IEnumerator<BarButtonItem> enumerator = this.FindButtons((Func<TagsControl.ButtonTag, bool>) (t => t.ControllerName == oldName)).GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          BarButtonItem current = enumerator.Current;
          // FindButtons already keeps only entries whose tag is a ButtonTag; the pattern here
          // supplies the typed tag needed for the button type.
          if (!(((BarItem) current).Tag is TagsControl.ButtonTag tag))
            break;
          ((BarItem) current).Name = TagsControl.CreateNameForDataSourceContainer(newName, tag.ButtonType);
          ((BarItem) current).Caption = TagsControl.CreateCaptionForDataSourceContainer(newName, tag.ButtonType);
          // The ButtonTag is updated in place, so later FindButtons calls match on the new name.
          tag.ControllerName = newName;
        }
      }
    }

    /// <summary>
    /// Cast throws InvalidCastException when it reaches any popup item that is not a BarButtonItem.
    /// Items are then kept only when their tag is a ButtonTag that passes the predicate.
    /// </summary>
    private IEnumerable<BarButtonItem> FindButtons(Func<TagsControl.ButtonTag, bool> predicate) => ((IEnumerable<BarItemLink>) ((PopupMenuBase) this.designerViewControl.AddButtonPopupMenu).ItemLinks).Select<BarItemLink, BarItem>((Func<BarItemLink, BarItem>) (x => x.Item)).Cast<BarButtonItem>().Where<BarButtonItem>((Func<BarButtonItem, bool>) (x => x.Tag is TagsControl.ButtonTag buttonTag && predicate(buttonTag)));

    private void AddRowButton_Click(object sender, EventArgs e) => this.designerViewControl.AddRow();

    private void AddSystemTagsButton_Click(object sender, EventArgs e)
    {
      SystemTagsDialog systemTagsDialog = new SystemTagsDialog();
      // The WPF ShowDialog returns a nullable bool.
      bool? dialogResult = ((System.Windows.Window) systemTagsDialog).ShowDialog();
      bool cancelledResult = false;
      // Only an explicit false result counts as cancelled. A null result gives a null isCancelled,
      // GetValueOrDefault turns that into false, and the selected tags are still created.
      bool? isCancelled = dialogResult.HasValue ? new bool?(dialogResult.GetValueOrDefault() == cancelledResult) : new bool?();
      if (isCancelled.GetValueOrDefault())
        return;
      // One system data item is created for each tag selected in the dialog.
      foreach (ISystemTagInfo systemTag in (IEnumerable<ISystemTagInfo>) systemTagsDialog.SelectedSystemTags)
        this.SystemTagService.CreateSystemDataItem(systemTag);
    }

    private void DeleteRowButton_Click(object sender, EventArgs e) => this.designerViewControl.DeleteSelectedRows();

    private void WarningsButtonClicked(object sender, EventArgs e) => this.GoToMessagesPage();

    private static void ShowError(IDataSourceContainer? ds, Exception exception, string errorMessage)
    {
      // The data source name is logged as null when no container is given.
      TagsControl.Log.Error(string.Format("User got an error message when trying to add tags from data source \"{0}\". Exception type: {1}", ds != null ? ds.Name : null, exception.GetType()), exception);
      IMessageBoxServiceIde service = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();
      // When no message box service is registered, the error is only logged and the user sees
      // nothing.
      if (service == null)
        return;
      ((IMessageBoxServiceCF) service).Show(errorMessage, TextsIde.Error, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.None);
    }

    private void AddAuditTrailListener()
    {
      // Services that do not implement INotifyPropertyChanged are not observed, so column
      // visibility is then set only when UpdateBands is called directly.
      if (this.AuditTrailService is not INotifyPropertyChanged auditTrailService)
        return;
      auditTrailService.PropertyChanged += new PropertyChangedEventHandler(this.AuditTrailServiceOnPropertyChanged);
    }

    private void RemoveAuditTrailListener()
    {
      if (this.AuditTrailService is not INotifyPropertyChanged auditTrailService)
        return;
      // Unsubscribing works because a new delegate on the same method and instance compares equal
      // to the one added earlier.
      auditTrailService.PropertyChanged -= new PropertyChangedEventHandler(this.AuditTrailServiceOnPropertyChanged);
    }

    private void AddOpcUaServerListener()
    {
      // Both the lazy holder and its value must be non-null before subscribing or unsubscribing.
      if (this._opcUaServerServiceIde?.Value == null)
        return;
      this._opcUaServerServiceIde.Value.ServerActivated += new EventHandler(this.ServerActivatedOrDeactivatedHandler);
      this._opcUaServerServiceIde.Value.ServerDeactivated += new EventHandler(this.ServerActivatedOrDeactivatedHandler);
    }

    private void ServerActivatedOrDeactivatedHandler(object? sender, EventArgs e)
    {
      // Activation and deactivation share this handler; both just refresh the namespace index
      // band.
      this.UpdateOpcUaNamespaceIndexBand();
    }

    private void RemoveOpcUaServerListener()
    {
      if (this._opcUaServerServiceIde?.Value == null)
        return;
      this._opcUaServerServiceIde.Value.ServerActivated -= new EventHandler(this.ServerActivatedOrDeactivatedHandler);
      this._opcUaServerServiceIde.Value.ServerDeactivated -= new EventHandler(this.ServerActivatedOrDeactivatedHandler);
    }

    private void AddProjectListener()
    {
      INotifyPropertyChanged project = this.Project;
      if (project == null)
        return;
      project.PropertyChanged += new PropertyChangedEventHandler(this.ProjectOnPropertyChanged);
    }

    private void RemoveProjectListener()
    {
      INotifyPropertyChanged project = this.Project;
      if (project == null)
        return;
      project.PropertyChanged -= new PropertyChangedEventHandler(this.ProjectOnPropertyChanged);
    }

    private void AuditTrailServiceOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
      // Changes to any other audit trail property are ignored.
      if (e.PropertyName != nameof (IAuditTrailService.LoggingEnabled))
        return;
      this.UpdateBands();
    }

    private void UpdateBands()
    {
      // The created-by and changed-by columns are hidden when there is no audit trail service, and
      // otherwise follow its LoggingEnabled flag.
      if (this.AuditTrailService == null)
      {
        this.createdByColumn.Visible = this.changedByColumn.Visible = false;
      }
      else
      {
        this.createdByColumn.Visible = this.changedByColumn.Visible = this.AuditTrailService.LoggingEnabled;
      }
    }

    private void AddPreventDuplicateEventsColumn()
    {
      // The column is added both to the grid view and to the historian band, and only when the
      // prevent-duplicate-events feature is activated.
      int num = this._featureSecurityServiceIde.Value.IsActivated<PreventDuplicateEventsFeature>() ? 1 : 0;
      if (num != 0)
      {
        ((BandedGridView) this.bandedGridView).Columns.Add((GridColumn) this.preventDuplicateEventsColumn);
        this.bandHistorian.Columns.Add(this.preventDuplicateEventsColumn);
      }
    }
  }
}
