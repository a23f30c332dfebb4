/*
 * Shows the groups of an alarm event filter in a grid with check-box columns and writes the edits
 * back when applied. Setting AlarmViewer stores a clone of the viewer's filter, adds the clone's
 * groups to a binding list and binds that list to the grid, so check-box edits change those group
 * objects. Apply then copies each listed group's Enabled and Show flags into the clone by group
 * name and sets IsAppliedPressed. The column header menu hides its column customization entry, and
 * cells in the focused row are painted with the focused-cell background.
 */
using System;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Controls.Logic;
using Core.Controls.Api.Designer;
using System.ComponentModel;
using DevExpress.XtraGrid.Views.Base;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Resources.Texts;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Utils.Menu;
using DevExpress.XtraGrid.Localization;
using System.Resources;

namespace Peldevio.ApplicationFramework.Controls.Alarm
{
  public sealed partial class AlarmEventFilterViewerControl : UserControl, IUserControl
  {
    #region Constructor
    public AlarmEventFilterViewerControl()
    {
      InitializeComponent();

      SetTextTranslation();
      // Stays false until Apply has run at least once.
      IsAppliedPressed = false;

      // Register events
      gridView.CustomDrawCell += gridView_CustomDrawCell;

      // Prepare Grid
      alarmEventFilterGroups = new BindingList<IAlarmEventFilterGroup>();
      gridView.PopupMenuShowing += view_PopupMenuShowing;

      //Disable selection of rows    
      gridView.OptionsSelection.MultiSelect = false;
      //Disable to open filter
      gridView.OptionsCustomization.AllowFilter = false;
    }

    #endregion


    #region Additional Constructors
    public AlarmEventFilterViewerControl(string title) : this()
    {
      this.Text = title;
    }
    #endregion

    #region properties
    public IAlarmViewerGUI AlarmViewer
    {
      get { return alarmViewer; }
      // A null viewer is stored but leaves the filter and grid rows as they are; otherwise the
      // filter is cloned and the grid is filled.
      set
      {
        alarmViewer = value;
        if (this.alarmViewer == null)
        {
          return;
        }
        AlarmEventFilter = alarmViewer.AlarmEventFilter;
        PrepareData();
      }
    }




    public IAlarmEventFilter AlarmEventFilter
    {
      get
      {
        return alarmEventFilter;
      }

      private set
      {
        // A value that is not ICloneable is ignored and the field keeps its previous value, which
        // may still be null.
        if (!(value is ICloneable cloneableFilter))
        {
            return;
        }

        // If the clone is not an IAlarmEventFilter, the field becomes null, and PrepareData and
        // Apply then do nothing.
        alarmEventFilter = cloneableFilter.Clone() as IAlarmEventFilter;
      }
    }

    public bool IsAppliedPressed { get => isAppliedPressed; private set => isAppliedPressed = value; }

    #endregion

    #region methods
    private void SetTextTranslation()
    {
      // Skipped in design mode, so the designer shows the plain resource captions.
      if (PeldevioDesignerProperties.IsInDesignMode)
      {
        return;
      }


      Text = TextsCF.AlarmViewerFilter.GetTranslation();

      // Each caption is read from the resources in the English culture and then passed through
      // GetTranslation, so the English resource text is what gets translated.
      ComponentResourceManager resources = new ComponentResourceManager(typeof(AlarmEventFilterViewerControl));

      colACKNeed.Caption = resources.GetString("colACKNeed", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
      colDisplayInAlarmViewer.Caption = resources.GetString("colDisplayInAlarmViewer", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
      colShowOnStandbyPages.Caption = resources.GetString("colShowOnStandbyPages", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
      colName.Caption = resources.GetString("colName", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
      colLogOnOff.Caption = resources.GetString("colLogOnOff", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
      colCustomText.Caption = resources.GetString("colCustomText", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
    }

    private void PrepareData()
    {
      if (this.alarmEventFilter == null)
      {
        return;
      }
      SetAlarmEventFilterToDataSource();
    }

    private void SetAlarmEventFilterToDataSource()
    {
      foreach (IAlarmEventFilterGroup alarmEventFilterGroup in alarmEventFilter.Groups)
      {
        alarmEventFilterGroups.Add(alarmEventFilterGroup);
      }

      alarmEventFilterGroupBindingSource.DataSource = alarmEventFilterGroups;

      // Stops the grid from adding new rows; only the filter's own groups are listed.
      alarmEventFilterGroupBindingSource.AllowNew = false;

      gridView.BestFitColumns();
    }

    private void view_PopupMenuShowing(Object sender, PopupMenuShowingEventArgs e)
    {
      if (e.MenuType != GridMenuType.Column)
      {
        return;
      }
      SetGridMenuVisible(e, GridStringId.MenuColumnColumnCustomization, false);
    }

    private static void SetGridMenuVisible(PopupMenuShowingEventArgs e, GridStringId gridStringId, bool visible)
    {
      DXMenuItem menuItem = FindMenu(e.Menu, gridStringId);
      if (menuItem == null)
      {
        return;
      }
      menuItem.Visible = visible;
    }

    private static DXMenuItem FindMenu(DXSubMenuItem dxSubMenuItem, GridStringId gridStringId)
    {
      foreach (DXMenuItem menuItem in dxSubMenuItem.Items)
      {
        // Compares against the active localizer's text for the id, so the match works in whatever
        // language the grid menus are shown; returns null when no item matches.
        if (menuItem.Caption == GridLocalizer.Active.GetLocalizedString(gridStringId))
        {
          return menuItem;
        }

      }

      return null;
    }

    private void Apply()
    {
      if (alarmEventFilter == null)
      {
        return;
      }

      // The name indexer is on the concrete AlarmEventFilter type; if the cast fails, nothing is
      // copied, but IsAppliedPressed is still set to true.
      var alarmEventFilterClone = AlarmEventFilter as AlarmEventFilter;

      foreach (var alarmEventFilterGroup in alarmEventFilterGroups)
      {
        var filterName = alarmEventFilterGroup.Name;

        if (alarmEventFilterClone == null)
        {
          continue;
        }

        // Each group in the clone is looked up by the listed group's Name.
        alarmEventFilterClone[filterName].Enabled = alarmEventFilterGroup.Enabled;
        alarmEventFilterClone[filterName].ShowNormalAlarms = alarmEventFilterGroup.ShowNormalAlarms;
        alarmEventFilterClone[filterName].ShowActiveAlarms = alarmEventFilterGroup.ShowActiveAlarms;
        alarmEventFilterClone[filterName].ShowInactiveAlarms = alarmEventFilterGroup.ShowInactiveAlarms;
        alarmEventFilterClone[filterName].ShowAcknowledgedAlarms = alarmEventFilterGroup.ShowAcknowledgedAlarms;
      }

      IsAppliedPressed = true;
    }

    private void gridView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
    {
      GridView view = sender as GridView;

      if (view == null)
      {
        return;
      }
      if (!e.RowHandle.Equals(view.FocusedRowHandle))
      {
        return;
      }
      // Setting both BackColor and BackColor2 paints the cell in one solid colour, so the diagonal
      // gradient of even rows does not show in the focused row.
      e.Appearance.BackColor = view.Appearance.FocusedCell.BackColor;
      e.Appearance.BackColor2 = view.Appearance.FocusedCell.BackColor;

    }

    void IUserControl.Apply()
    {
      Apply();
    }
    #endregion

    #region Interface IUserControl.SelectionDone
    /// <summary>
    /// Handlers are ignored, so subscribers to SelectionDone are never called.
    /// </summary>
    event EventHandler IUserControl.SelectionDone
    {
      add
      {
        /* SKIP */
      }
      remove
      {
        /* SKIP */
      }
    }
    #endregion

    #region Interface IUserControl.Valid
    bool IUserControl.Valid
    {
      get
      {
        // The control has no validation, so it always reports itself valid.
        return true;
      }
    }
    #endregion

    #region Interface IUserControl.Cancel
    /// <summary>
    /// Does nothing: edits already made to the group objects are not undone.
    /// </summary>
    void IUserControl.Cancel()
    {
      /* SKIP */
    }
    #endregion

    protected override void Dispose(bool disposing)
    {
      // Disposes the designer's container, which holds the binding source.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
  }
}
