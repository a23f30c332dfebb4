/*
 * Wraps a Resco AdvancedList as a touch list box that shows either plain text rows or rows with a
 * leading check box bound to a boolean column. CheckListBox builds three row templates (normal,
 * selected and alternating) and registers them as template indexes 0, 1 and 2. Each template holds
 * a text cell, and in checked mode an image-based check cell placed in front of it. Brushes,
 * colors, item height and member names are kept in fields, so a rebuild triggered by
 * IsCheckedListBox reapplies them to the new templates. Clicking a check cell toggles the bound
 * value and raises CheckStateChanged, while the explicit interface members forward to protected
 * virtual members or to base list properties.
 */
using System.Drawing;
using System.Windows.Forms;
using Resco.Controls.AdvancedList;
using Resco.Controls.ScrollBar;

using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Controls.Extensions;

using Core.Api.DI.PlatformFactory;

namespace Peldevio.ApplicationFramework.Controls.TouchListBox
{
    /// <summary>
    /// This class encapsulates configuration of IRescoListControl.
    /// </summary>
    [PlatformFactoryAttribute(typeof(TouchListBoxControlCF), typeof(ITouchListBox))]
    /// Retain the binary compatibility following line is needed only for graphical editors that do not take interface targeting into account.
    /// The following line should be removed after the editors are changed.
    [PlatformFactoryUsageAttribute(Core.Api.Platform.TargetPlatform.WindowsCE, CpuArchitecture.All)]
    public class TouchListBoxControlCF : AdvancedList, ITouchListBox
    {
        #region Constants

        #region Private constants

        /// <summary>
        /// Width of the ListBox scrollbar
        /// </summary>
        private const int SCROLLBAR_WIDTH = 20;

        /// <summary>
        /// Offset to use for listing
        /// </summary>
        private readonly int CHECK_OFFSET = 1;
        /// <summary>
        /// Default item height
        /// </summary>
        private readonly int ITEM_PADDING = 32;
        #endregion
        #endregion

        #region Event

        #region Private events

        /// <summary>
        /// Holds subscribers of CheckStateChanged event
        /// </summary>
        private event System.EventHandler CheckStateChangedEvent;

        #endregion
        #endregion

        #region Member fields

        #region Private fields

        /// <summary>
        /// Read once in the constructor, before InitializeScrollBar runs, because that method's
        /// switch depends on it.
        /// </summary>
        private readonly Core.Api.Platform.TargetPlatformVersion m_targetPlatform;
        /// <summary>
        /// Row templates used for configuration
        /// </summary>
        private RowTemplate m_TouchListItem, m_AlternatingTouchListItem, m_SelectionListItem;
        //BinaryTextCell for listing single item
        private TextCell m_NormalListedItem;
        /// <summary>
        /// Clone of m_NormalListedItem, used as the text cell of the alternating template (index
        /// 2).
        /// </summary>
        private TextCell m_NormalCheckItem;
        /// <summary>
        /// Clone of m_NormalListedItem, used as the text cell of the selection template (index 1).
        /// </summary>
        private TextCell m_CheckedItem;
        /// <summary>
        /// Column shown by all three text cells; the DataMemberName setter pushes it into each of
        /// them.
        /// </summary>
        private string m_DataMemberName;
        /// <summary>
        /// Boolean column toggled by the check cells; SwitchCheckState casts its value to bool.
        /// </summary>
        private string m_CheckCellDataMemberName;
        /// <summary>
        /// One check cell per template; the selection and alternating cells are clones of
        /// m_Indicate and share its bounds.
        /// </summary>
        private ICheckBoxCell m_Indicate, m_AlternatingIndicate, m_SelectionIndicate;
        /// <summary>
        /// Backing value for IsCheckedListBox; it is false during construction, so the first
        /// CheckListBox call builds plain text rows.
        /// </summary>
        private bool m_CheckeableLists;
        /// <summary>
        /// Assigned directly in the constructor, because the ItemHeight setter does not touch
        /// templates that do not exist yet.
        /// </summary>
        private int m_ItemHeight;
        /// <summary>
        /// Kept so CheckListBox can reapply it to the alternating template whenever the templates
        /// are rebuilt.
        /// </summary>
        private BrushCF m_AlternateBackground;
        private System.Drawing.Color m_AlternateForeground;
        /// <summary>
        /// Kept so CheckListBox can reapply it to the selection template whenever the templates are
        /// rebuilt.
        /// </summary>
        private BrushCF m_SelectedBackground;
        private System.Drawing.Color m_SelectedForeground;
        /// <summary>
        /// Kept so CheckListBox can reapply it to the normal template whenever the templates are
        /// rebuilt.
        /// </summary>
        private BrushCF m_background;
        /// <summary>
        /// Only read inside CheckListBox, so a change takes effect at the next IsCheckedListBox
        /// assignment.
        /// </summary>
        private bool m_isKeyPanel;
        #endregion
        #endregion
        /// <summary>
        /// Constructor of listbox
        /// </summary>
        public TouchListBoxControlCF()
        {
            // Empty member names give the cells a defined column name before any data source is
            // bound.
            m_DataMemberName = "";
            m_CheckCellDataMemberName = "";
            // Must be set before CheckListBox, which reads ItemHeight for the template heights and
            // cell bounds (32 by default).
            m_ItemHeight = ITEM_PADDING;
            // Must be set before InitializeScrollBar, which switches on this version.
            m_targetPlatform = Peldevio.ApplicationFramework.Common.Utilities.RunTimeTargetHelper.Version;
            // Builds the initial non-checked templates; the brush fields are still null here, so
            // ApplyBackground leaves the template backgrounds untouched.
            CheckListBox(m_CheckeableLists);
            TouchScrolling = true;
            this.Border = true;
            BorderStyle = BorderStyle.Fixed3D;
			base.KeyNavigation = true;
            // Check toggling and the active-row update in checked mode both depend on this
            // subscription.
            CellClick += new CellEventHandler(this.OnCellClick);

            InitializeScrollBar();
        }

        #region Private methods

        /// <summary>
        /// Initialize settings for the scrollbar
        /// </summary>
        private void InitializeScrollBar()
        {
            // Applies on every platform; only the scrollbar replacement below is limited to one
            // version.
            ScrollbarWidth = (int)SCROLLBAR_WIDTH;
            switch (m_targetPlatform)
            {
                // Only Windows CE 5 gets a replacement VScrollBar with default highlight styles;
                // every other version keeps the list's own scrollbar.
                case Core.Api.Platform.TargetPlatformVersion.WindowsCE5:
                    Resco.Controls.ScrollBar.VScrollBar vs = new Resco.Controls.ScrollBar.VScrollBar();
                    vs.ThumbHighlight = ScrollBarThumb.Default;
                    vs.HighTrackHighlight = ScrollBarTrack.Default;
                    vs.LowTrackHighlight = ScrollBarTrack.Default;
                    vs.UpButtonHighlight = ScrollBarButton.Default;
                    vs.DownButtonHighlight = ScrollBarButton.Default;
                    ScrollBar = vs;
                    break;
            }
        }

        private void ApplyBackground(RowTemplate m_DataRow, BrushCF background)
        {
            // Runs its body at most once: with a non-null brush it converts the brush to a
            // GradientColor, assigns it and returns; with a null brush the template's gradient is
            // left as it was.
            for  (var gradientColor = default(Resco.Controls.AdvancedList.GradientColor); background != null; ) { RescoGradientColorExtensions.ToGradientColor(background, out gradientColor);  m_DataRow.GradientBackColor = gradientColor; return; }
        }

        /// <summary>
        /// Rebuilds all templates from scratch and reapplies the stored brushes, foregrounds,
        /// height and member names, so it can be called again whenever the checked mode changes.
        /// </summary>
        private void CheckListBox(bool isCheckedListBox)
        {
            //Clear the templates to get a proper clean state
            Templates.Clear();

            // Create row templates used by the listbox
            m_TouchListItem = new RowTemplate();
            // Uses the control's ForeColor, which the Foreground setter keeps in step with this
            // template.
            m_TouchListItem.ForeColor = ForeColor;
            m_TouchListItem.Height = ItemHeight;
            ApplyBackground(m_TouchListItem, m_background);

            m_SelectionListItem = new RowTemplate();
            m_SelectionListItem.Height = ItemHeight;
            // Reads through the interface getter, which returns m_SelectedForeground.
            m_SelectionListItem.ForeColor = ((IRescoSelectionControl)this).SelectedForeground;
            ApplyBackground(m_SelectionListItem, m_SelectedBackground);

            m_AlternatingTouchListItem = new RowTemplate();
            m_AlternatingTouchListItem.Height = ItemHeight;
            m_AlternatingTouchListItem.ForeColor = ((IRescoListControl)this).AlternateForeground;
            ApplyBackground(m_AlternatingTouchListItem, m_AlternateBackground);

            // Initialize the nongrouping check box
            m_Indicate = Core.Api.Service.ServiceContainerCF.GetService<Core.Api.DI.PlatformFactory.IPlatformFactoryService>().Create<ICheckBoxCell>();
            // The factory-created cell must be an ImageCell, because the two clones below are made
            // through that cast.
            m_Indicate.CheckCellDataMemberName = CheckCellDataMemberName;
            m_Indicate.Name = "Check";

            // The clones are made after the data member and name are set, so they can share them
            // before SizeCheckBoxCellBorders sizes all three.
            m_SelectionIndicate = (m_Indicate as ImageCell).Clone() as ICheckBoxCell;
            m_AlternatingIndicate = (m_Indicate as ImageCell).Clone() as ICheckBoxCell;

            //Rectangles should be set before the checkcells are added
            SizeCheckBoxCellBorders(ItemHeight);

            // Create Cells's to display and add to templates
            m_NormalListedItem = new TextCell();
            m_NormalListedItem.CellSource.ColumnName = DataMemberName;
            m_NormalListedItem.Alignment = Alignment.MiddleLeft;

            // In checked mode the text is shifted right by one full ItemHeight, reserving a square
            // for the check box: with height 32 the text starts at x = 32, and the check cell
            // occupies (1,1,30,30).
            if (isCheckedListBox)
            {
                //Cell offsets should be before adding
                m_NormalListedItem.Bounds = new Rectangle(ItemHeight, 0, -1, ItemHeight);
                // Plain checked lists take no selection, so taps only toggle checks and move the
                // active row; a key panel keeps SelectDeselect so a selection can still be made.
                SelectionMode = IsKeyPanel ? Resco.Controls.AdvancedList.SelectionMode.SelectDeselect : Resco.Controls.AdvancedList.SelectionMode.NoSelect;

                //Check cells must be added before the text cells
                m_TouchListItem.CellTemplates.Add(m_Indicate as ImageCell);
                // The clones carry the "Check" name that OnCellClick tests for.
                m_SelectionListItem.CellTemplates.Add(m_SelectionIndicate as ImageCell);
                m_AlternatingTouchListItem.CellTemplates.Add(m_AlternatingIndicate as ImageCell);
            }
            else
            {
                m_NormalListedItem.Bounds = new Rectangle(0, 0, -1, ItemHeight);
                SelectionMode = Resco.Controls.AdvancedList.SelectionMode.SelectDeselect;
            }

            //Cells should be cloned first to fit requirements for gridcontrol child cells.
            m_NormalCheckItem = m_NormalListedItem.Clone() as TextCell;
            m_CheckedItem = m_NormalListedItem.Clone() as TextCell;

            // The text cell goes in after any check cell, matching the order the comment above
            // requires.
            m_TouchListItem.CellTemplates.Add(m_NormalListedItem);
            m_SelectionListItem.CellTemplates.Add(m_CheckedItem);
            m_AlternatingTouchListItem.CellTemplates.Add(m_NormalCheckItem);

            //Add template
            Templates.Add(m_TouchListItem);
            Templates.Add(m_SelectionListItem);
            Templates.Add(m_AlternatingTouchListItem);

            //Use templates
            TemplateIndex = 0;
            // These indexes follow the Add order above: normal 0, selection 1, alternating 2.
            SelectedTemplateIndex = 1;
            AlternateTemplateIndex = 2;
        }

        /// <summary>
        /// Method to set the seizes of the indicate cells and main cells when height changed
        /// </summary>
        /// <param name="height">Height of listbox</param>
        private void SizeCheckBoxCellBorders(int height)
        {
            // Insets the check box by CHECK_OFFSET on every side inside a square of the row
            // height, e.g. height 32 gives (1, 1, 30, 30).
            m_Indicate.Bounds = new Rectangle(CHECK_OFFSET, CHECK_OFFSET, height - (2 * CHECK_OFFSET), height - (2 * CHECK_OFFSET));
            // Both clones get the same rectangle so the check box does not shift between normal,
            // selected and alternating rows.
            m_AlternatingIndicate.Bounds = m_Indicate.Bounds;
            m_SelectionIndicate.Bounds = m_Indicate.Bounds;
        }

        /// <summary>
        /// Resizes the text cells of the row templates
        /// </summary>
        /// <param name="height">The desired height</param>
        private void SizeRectangles(int height)
        {
            // Mirrors the text-cell bounds chosen in CheckListBox, so a height change keeps the x
            // offset equal to the new height in checked mode.
            Rectangle bounds = new Rectangle(0, 0, -1, height);
            if (IsCheckedListBox)
                //Leave room for the checkbox
                bounds = new Rectangle(height, 0, -1, height);

            // All three text cells are updated, because they are separate clones and do not share
            // bounds.
            m_NormalListedItem.Bounds = bounds;
            m_NormalCheckItem.Bounds = bounds;
            m_CheckedItem.Bounds = bounds;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Gets/Sets the data memberName of the datasource
        /// </summary>
        protected virtual string DataMemberName
        {
            get
            {
                return m_DataMemberName;
            }
            set
            {
                m_DataMemberName = value;
                // The setter needs the cells to exist; the constructor guarantees this by calling
                // CheckListBox first.
                m_NormalListedItem.CellSource.ColumnName = value;
                m_NormalCheckItem.CellSource.ColumnName = value;
                m_CheckedItem.CellSource.ColumnName = value;
            }
        }

        /// <summary>
        /// Gets/Sets the memberName controlling the checkboxes
        /// </summary>
        protected virtual string CheckCellDataMemberName
        {
            get
            {
                return m_CheckCellDataMemberName;
            }
            set
            {
                m_CheckCellDataMemberName = value;
                // All three check cells are updated, because the selection and alternating cells
                // are clones and hold their own copy.
                m_Indicate.CheckCellDataMemberName = value;
                m_AlternatingIndicate.CheckCellDataMemberName = value;
                m_SelectionIndicate.CheckCellDataMemberName = value;
            }
        }

        /// <summary>
        /// In plain mode it returns at once, leaving selection to the SelectDeselect mode set in
        /// CheckListBox.
        /// </summary>
        private void OnCellClick(object sender, CellEventArgs e)
        {
            // Capture the event only if we're checking boxes
            if (!IsCheckedListBox)
                return;

            // Eat the event if it's coming from the row, not the chkbox
            if (e.Cell.Name.StartsWith("Check"))
            {
                // Surface it only if it's coming from one of the chkboxes
                SwitchCheckState(e.DataRow, CheckCellDataMemberName);
            }

            //Change active row in any case. This solves the problem of a second click to change active row
            //Canceling is possible by clicking the active row
            this.ActiveRowIndex = e.RowIndex;
        }

        /// <summary>
        /// Sets the state of the checkboxlistbox
        /// </summary>
        protected virtual bool IsCheckedListBox
        {
            get
            {
                return m_CheckeableLists;
            }
            set
            {
                // The field is stored before the rebuild, so SizeRectangles and OnCellClick see
                // the new mode afterwards.
                m_CheckeableLists = value;
                CheckListBox(value);
            }
        }

        /// <summary>
        /// Gets/Sets checklistbox as key panel
        /// </summary>
        protected virtual bool IsKeyPanel
        {
            get
            {
                return m_isKeyPanel;
            }
            set
            {
                // Does not rebuild the templates; set it before IsCheckedListBox for it to affect
                // SelectionMode.
                m_isKeyPanel = value;
            }
        }

        private void SwitchCheck()
        {
            // Requires a selected row while in checked mode, because SwitchCheckState indexes the
            // row it receives.
            SwitchCheckState(this.SelectedRow, CheckCellDataMemberName);
        }

        /// <summary>
        /// The parameter shadows the property of the same name; callers pass the property's current
        /// value.
        /// </summary>
        private void SwitchCheckState(Row row, string CheckCellDataMemberName)
        {
            if (!IsCheckedListBox)
                return;

            // The column value must unbox to bool; e.g. a stored true becomes false and is written
            // back.
            bool checkValue = !(bool)row[CheckCellDataMemberName];
            row[CheckCellDataMemberName] = checkValue;
            // Raised only after the row has been written, so handlers read the new value.
            OnCheckStateChanged();
        }

        /// <summary>
        /// Holds the item height
        /// </summary>
        protected virtual int ItemHeight
        {
            set
            {
                m_ItemHeight = value;

                // Null only before the first CheckListBox call, i.e. while the constructor is
                // assigning the initial height.
                if (m_TouchListItem == null)
                    return;

                m_TouchListItem.Height = value;
                m_SelectionListItem.Height = value;
                m_AlternatingTouchListItem.Height = value;

                // Really set the rectangles of the checkbox
                SizeCheckBoxCellBorders(value);
                // Then assign the rectangles to the cells
                SizeRectangles(value);
            }
            get
            {
                return m_ItemHeight;
            }
        }

        /// <summary>
        /// Checkstatechangedevent
        /// </summary>
        protected virtual event System.EventHandler CheckStateChanged
        {
            // Routes subscriptions to the private event field, which OnCheckStateChanged invokes.
            add { CheckStateChangedEvent += value; }
            remove { CheckStateChangedEvent -= value; }
        }

        /// <summary>
        /// Called when a checked state of listitem changed
        /// </summary>
        private void OnCheckStateChanged()
        {
            // Does nothing when no handler is attached.
            if (CheckStateChangedEvent != null)
                CheckStateChangedEvent(this, System.EventArgs.Empty);
        }

        #endregion

        #region Explicit members

        #region Explicit property implementations

        System.Drawing.Font IThirdPartyControl.Font
        {
            set
            {
                // The three text cells keep their own TextFont, so each one is set besides the
                // control font.
                this.Font = value;
                m_NormalListedItem.TextFont = value;
                m_CheckedItem.TextFont = value;
                m_NormalCheckItem.TextFont = value;
            }
            get { return this.Font; }
        }

        BrushCF IRescoControl.Background
        {
            get
            {
                return m_background;
            }
            set
            {
                m_background = value;
                Resco.Controls.AdvancedList.GradientColor gradientColor;
                // Sets the control's own gradient and the normal template's gradient; the
                // selection and alternating templates keep their own brushes.
                RescoGradientColorExtensions.ToGradientColor(value, out gradientColor);
                base.GradientBackColor = gradientColor;
                ApplyBackground(m_TouchListItem, value);
            }
        }

        System.Drawing.Color IRescoControl.BorderColor
        {
            get
            {
                // A fixed value is reported, and assignments are ignored.
                return Color.White;
            }
            set
            {
            }
        }

        System.Drawing.Color IRescoControl.Foreground
        {
            get
            {
                return this.ForeColor;
            }
            set
            {
                base.ForeColor = value;
                // The base ForeColor and the normal template are updated together, which keeps
                // CheckListBox's use of ForeColor correct after a rebuild.
                m_TouchListItem.ForeColor = value;
            }
        }

        int IRescoControl.BorderThickness
        {
            get
            {
                // A fixed value is reported, and assignments are ignored.
                return 1;
            }
            set
            {
            }
        }

        int IRescoControl.TouchScrollSensitivity
        {
            get
            {
                return base.TouchSensitivity;
            }
            set
            {
                base.TouchSensitivity = value;
            }
        }

        BrushCF IRescoSelectionControl.SelectedBackground
        {
            get
            {
                return m_SelectedBackground;
            }
            set
            {
                m_SelectedBackground = value;
                ApplyBackground(m_SelectionListItem, value);
            }
        }
        System.Drawing.Color IRescoSelectionControl.SelectedForeground
        {
            get
            {
                return m_SelectedForeground;
            }
            set
            {
                m_SelectedForeground = value;
                m_SelectionListItem.ForeColor = value;
            }
        }

        object IRescoSelectionControl.SelectedItem
        {
            get
            {
                // Rows that are not BoundRow instances, or no selection at all, give null.
                BoundRow currentRow = this.SelectedRow as BoundRow;
                if (currentRow == null)
                    return null;

                return currentRow.Data;
            }
            set
            {
                BoundRow currentRow = null;
                RowCollection rows = this.DataRows;
                if (rows == null)
                    return;

                // A null value clears the selection; any other value is matched against the rows
                // below.
                object obj = value;
                if (obj == null)
                {
                    this.SelectedRow = null;
                    return;
                }

                // The first row whose Data.ToString() equals value.ToString() under string.Compare
                // is selected, so an int 5 matches a row holding the string "5"; when nothing
                // matches, the previous selection stays.
                for (int i = 0; i < this.DataRows.Count; i++)
                {
                    currentRow = this.DataRows[i] as BoundRow;
                    if ((currentRow != null) && (currentRow.Data != null) && (string.Compare(currentRow.Data.ToString(), value.ToString()) == 0))
                    {
                        this.SelectedRow = currentRow;
                        break;
                    }
                }
            }
        }

        event System.EventHandler IRescoSelectionControl.SelectedValueChanged
        {
            add
            {
                // The selection-change event is really the list's active-row change, which
                // OnCellClick also fires by setting ActiveRowIndex.
                base.ActiveRowChanged += value;
            }
            remove
            {
                base.ActiveRowChanged -= value;
            }
        }

        int IRescoListControl.ItemHeight
        {
            get { return ItemHeight; }
            // Goes through the protected virtual property so templates and cell bounds are resized
            // too.
            set { ItemHeight = value; }
        }

        BrushCF IRescoListControl.AlternateBackground
        {
            get
            {
                return m_AlternateBackground;
            }
            set
            {
                m_AlternateBackground = value;
                // Applied only to the alternating template; the field keeps it for later rebuilds.
                ApplyBackground(m_AlternatingTouchListItem, value);
            }
        }

        System.Drawing.Color IRescoListControl.AlternateForeground
        {
            get
            {
                return m_AlternateForeground;
            }
            set
            {
                m_AlternateForeground = value;
                // Applied to the current template; CheckListBox reads it back through the
                // interface getter when rebuilding.
                m_AlternatingTouchListItem.ForeColor = value;
            }
        }

        System.Drawing.Color IRescoListControl.SeparatorColor
        {
            get
            {
                // The row separator is the base list's grid line, and its color is GridColor.
                return base.GridColor;
            }
            set
            {
                base.GridColor = value;
            }
        }


        bool IRescoListControl.IsSeparatorVisible
        {
            get
            {
                // Visibility maps straight to the base GridLines flag.
                return base.GridLines;
            }
            set
            {
                base.GridLines = value;
            }
        }

        #endregion

        #region Explicit ITouchListBox implementation

        string ITouchListBox.Text
        {
            get
            {
                return this.Text;
            }
            set
            {
                this.Text = value;
            }
        }

        object ITouchListBox.DataSource
        {
            get
            {
                return this.DataSource;
            }
            set
            {
                // Rows are produced by the base list from this source, using the column set
                // through DataMemberName.
                this.DataSource = value;
            }
        }

        string ITouchListBox.DataMemberName
        {
            get
            {
                return DataMemberName;
            }
            set
            {
                // Forwards to the protected virtual property so a subclass override also applies
                // through the interface.
                DataMemberName = value;
            }
        }

        string ITouchListBox.CheckCellDataMemberName
        {
            get
            {
                return CheckCellDataMemberName;
            }
            set
            {
                CheckCellDataMemberName = value;
            }
        }

        bool ITouchListBox.IsCheckedListBox
        {
            get
            {
                return IsCheckedListBox;
            }
            set
            {
                // Rebuilds all templates through the protected setter.
                IsCheckedListBox = value;
            }
        }

        bool ITouchListBox.IsKeyPanel
        {
            get
            {
                return IsKeyPanel;
            }
            set
            {
                // Takes effect at the next IsCheckedListBox assignment, because only CheckListBox
                // reads it.
                IsKeyPanel = value;
            }
        }

        event System.EventHandler ITouchListBox.CheckStateChanged
        {
            add
            {
                // Subscribes through the protected event, which stores handlers in
                // CheckStateChangedEvent.
                CheckStateChanged += value;
            }
            remove
            {
                CheckStateChanged -= value;
            }
        }

        int ITouchListBox.ScrollBarWidth
        {
            get
            {
                return this.ScrollbarWidth;
            }
            set
            {
                // Overrides the SCROLLBAR_WIDTH value of 20 set by InitializeScrollBar.
                this.ScrollbarWidth = value;
            }
        }

        void ITouchListBox.SwitchCheck()
        {
            // Toggles the selected row's check value, and does nothing outside checked mode.
            SwitchCheck();
        }

        #endregion
        #endregion
    }
}
