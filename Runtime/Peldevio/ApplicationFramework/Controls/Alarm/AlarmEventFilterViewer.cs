/*
 * A modal dialog for editing an alarm event filter one group at a time. The constructor sizes the
 * form from the main screen's scale, builds an in-memory table with a read-only group name column
 * and five boolean columns, and binds a grid of checkbox columns to a view over that table before
 * translating the texts. Assigning a non-null AlarmEventFilter appends one row per group and then
 * widens the name column to fill the remaining space. OK copies every row's checkbox values back
 * onto the group with the same name and closes with DialogResult.OK, while Cancel closes without
 * writing anything.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Logic;
using Peldevio.ApplicationFramework.Interfaces;
using Resco.Controls.SmartGrid;
using Label = Peldevio.ApplicationFramework.Controls.Controls.Label;
using Button = Peldevio.ApplicationFramework.Controls.Controls.Button;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Controls.Alarm
{
    public class AlarmEventFilterViewer : DialogForm
    {
        /// <summary>
        /// Table column names; the table adds them in this order, and AddColumnToSmartGrid reads
        /// columns 1 to 5 by index, so the order must stay fixed.
        /// </summary>
        private const string eventGroupColumn = "GroupName";
        private const string enableColumn = "Enabled";
        private const string normalColumn = "Normal";
        private const string activeColumn = "Active";
        private const string inactiveColumn = "Inactive";
        private const string acknowledgedColumn = "Acknowledged";
        private const string filterSettingsTable = "FilterSettings";
        private const string centerAlignmentStyle = "CenterAlignmentStyle";
        private const string middleLeftAlignmentStyle = "MiddleLeftAlignmentStyle";
        /// <summary>
        /// Extra pixels given to the last column and taken from the first, so the row width still
        /// fits when the vertical scroll bar appears.
        /// </summary>
        private const int scrollBarWidth = 20;
        /// <summary>
        /// Built from the main screen size; supplies the form size, border width, row height and
        /// checkbox cell width used throughout the layout.
        /// </summary>
        private readonly ScaleSize scale = null;

        private IAlarmEventFilter alarmEventFilter = null;
        private DataSet dataSet;
        private SmartGrid smartGrid;
        private System.ComponentModel.IContainer components;
        private Button okButton;
        private Button cancelButton;
        private Label alarmEventFilterTitleLabel;
        private RectangleCF alarmInfoRectangleCF;

        /// <summary>
        /// Order matters: the grid copies the rectangle bounds set by SetScaledSize, adds its table
        /// to the DataSet made by InitializeDataSet, and must exist before columns are added;
        /// ApplyResources runs last so it can translate the column headers.
        /// </summary>
        public AlarmEventFilterViewer()
        {
            scale = new ScaleSize(PeldevioApplication.MainScreen.Size);
            InitializeComponent();
            SetScaledSize();
            InitializeDataSet();
            SetEvents();
            this.CenterOnScreen();
            InitializeSmartGrid();
            AddColumnToSmartGrid();
            ApplyResources();
        }

        /// <summary>
        /// The buttons are anchored bottom right, with Cancel outermost and OK one border width to
        /// its left; for example, with width 480, border 6 and both buttons 97 wide, Cancel.Left is
        /// 377 and OK.Left is 274.
        /// </summary>
        private void SetScaledSize()
        {
            ClientSize = new Size(scale.width, scale.height);
            cancelButton.Top = scale.height - scale.controlBorderWidth - cancelButton.Height;
            cancelButton.Left = scale.width - scale.controlBorderWidth - cancelButton.Width;
            okButton.Top = scale.height - scale.controlBorderWidth - okButton.Height;
            okButton.Left = scale.width - 2 * scale.controlBorderWidth - cancelButton.Width - okButton.Width;
            alarmEventFilterTitleLabel.Left = scale.controlBorderWidth;
            alarmEventFilterTitleLabel.Top = scale.controlBorderWidth;
            alarmInfoRectangleCF.Left = scale.controlBorderWidth;
            alarmInfoRectangleCF.Top = alarmEventFilterTitleLabel.Height + 2 * scale.controlBorderWidth;
            alarmInfoRectangleCF.Width = scale.width - 2 * scale.controlBorderWidth;
            // The rectangle takes whatever height is left between the title row and the button
            // row, less one border above the buttons and one below them.
            alarmInfoRectangleCF.Height = scale.height - alarmInfoRectangleCF.Top - okButton.Height - 2 * scale.controlBorderWidth;
        }

        /// <summary>
        /// The title label is the font object that the base dialog uses as its header.
        /// </summary>
        protected override FontObject HeaderObject
        {
            get { return alarmEventFilterTitleLabel; }
        }

        private void InitializeDataSet()
        {
            dataSet = new DataSet();
            dataSet.BeginInit();
            dataSet.DataSetName = "";
            dataSet.Namespace = "";
            dataSet.Prefix = "";
            dataSet.SchemaSerializationMode = SchemaSerializationMode.IncludeSchema;
            dataSet.EndInit();
        }

        /// <summary>
        /// Every string is read under the English culture and then passed through GetTranslation;
        /// this runs from the constructor and again on every language change.
        /// </summary>
        private void ApplyResources()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmEventFilterViewer));
            alarmEventFilterTitleLabel.Text = resources.GetString("AlarmEventFilterTitle", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
            okButton.Text = resources.GetString("OK", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
            cancelButton.Text = resources.GetString("Cancel", MultiLanguageCFExtension.EnglishCulture).GetTranslation();

            // Each column's DataMember is used as its resource key; a column keeps its current
            // header when no translation is found.
            foreach (Column column in smartGrid.Columns)
            {
                string translation = resources.GetString(column.DataMember, MultiLanguageCFExtension.EnglishCulture).GetTranslation();
                if (!String.IsNullOrEmpty(translation))
                {
                    column.HeaderText = translation;
                }
            }
            this.ApplyResourcesOnForm();
        }

        /// <summary>
        /// The dialog's own texts are refreshed before the base form applies its language handling.
        /// </summary>
        protected override void ApplyLanguage()
        {
            ApplyResources();
            base.ApplyLanguage();
        }

        private void SetEvents()
        {
            okButton.Click += OnOkButtonClick;
            cancelButton.Click += OnCancelButtonClick;
        }

        private Style CreateCenterAlignmentStyle()
        {
            return new Style()
                       {
                           Name = centerAlignmentStyle,
                           TextAlignment = Alignment.MiddleCenter,
                           ImageAlignment = Alignment.MiddleCenter
                       };
        }

        private static Style CreateLeftAlignmentStyle()
        {
            return new Style()
                       {
                           Name = middleLeftAlignmentStyle,
                           TextAlignment = Alignment.MiddleLeft
                       };
        }


        /// <summary>
        /// The grid is created in code and placed exactly over the designer rectangle, which is
        /// then hidden, so the rectangle serves only as a layout placeholder.
        /// </summary>
        private void InitializeSmartGrid()
        {
            smartGrid = new SmartGrid();
            base.Controls.Add(smartGrid);
            smartGrid.Left = alarmInfoRectangleCF.Left;
            smartGrid.BackgroundColor = Color.White;
            smartGrid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            smartGrid.FullRowSelect = true;
            smartGrid.RowHeight = scale.rowHeight;
            smartGrid.HeaderVistaStyle = true;
            smartGrid.SelectionVistaStyle = true;
            smartGrid.TouchScrolling = true;
            smartGrid.AlternatingBackColor = Color.LightGray;
            smartGrid.Styles.Add(CreateCenterAlignmentStyle());
            smartGrid.Styles.Add(CreateLeftAlignmentStyle());
            // Column order here fixes the order of the values in FillInSmartGrid's rows and the
            // indices read by AddColumnToSmartGrid.
            DataTable schemaTable = new DataTable(filterSettingsTable);
            schemaTable.Columns.Add(eventGroupColumn, typeof(string));
            schemaTable.Columns.Add(enableColumn, typeof(bool));
            schemaTable.Columns.Add(normalColumn, typeof(bool));
            schemaTable.Columns.Add(activeColumn, typeof(bool));
            schemaTable.Columns.Add(inactiveColumn, typeof(bool));
            schemaTable.Columns.Add(acknowledgedColumn, typeof(bool));
            // Read-only so that only the checkbox cells can be edited; the name is the key that
            // OnOkButtonClick uses to find each group.
            schemaTable.Columns[eventGroupColumn].ReadOnly = true;
            smartGrid.Height = alarmInfoRectangleCF.Height;
            alarmInfoRectangleCF.Visible = false;
            smartGrid.Width = alarmInfoRectangleCF.Width;
            smartGrid.Top = alarmInfoRectangleCF.Top;
            // Registered under filterSettingsTable so that AddColumnToSmartGrid and
            // FillInSmartGrid can look it up by name.
            dataSet.Tables.Add(schemaTable);
        }

        /// <summary>
        /// Adds a left-aligned name column followed by five checkbox columns taken from table
        /// columns 1 to 5; each uses its column name as its first header until ApplyResources
        /// translates it. If the table is missing, no columns are added and no data source is
        /// bound.
        /// </summary>
        private void AddColumnToSmartGrid()
        {
            DataTable schemaTable = dataSet.Tables[filterSettingsTable];
            if (schemaTable == null)
            {
                return;
            }

            DataView dataView = new DataView(schemaTable);
            Column alarmEventColumn = new Column();
            alarmEventColumn.DataMember = "GroupName";
            alarmEventColumn.AlternatingStyle = middleLeftAlignmentStyle;
            alarmEventColumn.Style = middleLeftAlignmentStyle;
            alarmEventColumn.HeaderText = TextsCF.AlarmEventGroup;
            alarmEventColumn.AutoSizeColumnMode = AutoSizeColumnMode.Fill;
            alarmEventColumn.SelectionStyle = middleLeftAlignmentStyle;
            smartGrid.Columns.Add(alarmEventColumn);
            smartGrid.Columns.Add(AddColumnToSmartGrid(schemaTable.Columns[1].ColumnName, schemaTable.Columns[1].ColumnName, scale.cellWidth));
            smartGrid.Columns.Add(AddColumnToSmartGrid(schemaTable.Columns[2].ColumnName, schemaTable.Columns[2].ColumnName, scale.cellWidth));
            smartGrid.Columns.Add(AddColumnToSmartGrid(schemaTable.Columns[3].ColumnName, schemaTable.Columns[3].ColumnName, scale.cellWidth));
            smartGrid.Columns.Add(AddColumnToSmartGrid(schemaTable.Columns[4].ColumnName, schemaTable.Columns[4].ColumnName, scale.cellWidth));
            // The last column gets scrollBarWidth extra; ApplyColumnWidth subtracts the same
            // amount from the first column.
            smartGrid.Columns.Add(AddColumnToSmartGrid(schemaTable.Columns[5].ColumnName, schemaTable.Columns[5].ColumnName, scale.cellWidth + scrollBarWidth));

            if (dataView != null)
            {
                // Rows cannot be added or deleted through the grid, so the grid only edits the
                // groups the filter supplied.
                dataView.AllowNew = false;
                dataView.AllowDelete = false;
            }

            smartGrid.DataSource = dataView;
        }

        /// <summary>
        /// Builds a centred checkbox column that enters edit mode on any edit trigger; Width is set
        /// only when a width is passed, otherwise the grid's own sizing applies.
        /// </summary>
        private static Column AddColumnToSmartGrid(string headerText, string dataMember, int? width = null)
        {
            Column newColumn = new Column();
            newColumn.DataMember = dataMember;
            newColumn.CellEdit = CellEditType.CheckBox;
            newColumn.EditMode = EditMode.OnAny;
            newColumn.AlternatingStyle = centerAlignmentStyle;
            newColumn.HeaderText = headerText;
            newColumn.AutoSizeColumnMode = AutoSizeColumnMode.Fill;
            newColumn.Style = centerAlignmentStyle;
            newColumn.SelectionStyle = centerAlignmentStyle;
            if (width != null)
            {
                newColumn.Width = (int)width;
            }
            return newColumn;
        }

        /// <summary>
        /// A null assignment stores null and leaves the existing rows in place; each non-null
        /// assignment appends another row for every group.
        /// </summary>
        public IAlarmEventFilter AlarmEventFilter
        {
            get { return alarmEventFilter; }
            set
            {
                alarmEventFilter = value;
                if (alarmEventFilter != null)
                {
                    UpdateSmartGrid();
                }
            }
        }

        private void UpdateSmartGrid()
        {
            if (alarmEventFilter == null)
            {
                return;
            }
            FillInSmartGrid();
        }

        /// <summary>
        /// Returns without adding rows if the table was not created; otherwise each row's values
        /// follow the table's column order: name, enabled, normal, active, inactive, acknowledged.
        /// </summary>
        private void FillInSmartGrid()
        {
            DataTable table = dataSet.Tables["FilterSettings"];
            if (table == null)
            {
                return;
            }

            foreach (IAlarmEventFilterGroup filterSetting in alarmEventFilter.Groups)
            {
                table.Rows.Add(
                    new object[]
                        {
                            filterSetting.Name,
                            filterSetting.Enabled,
                            filterSetting.ShowNormalAlarms,
                            filterSetting.ShowActiveAlarms,
                            filterSetting.ShowInactiveAlarms,
                            filterSetting.ShowAcknowledgedAlarms
                        });
            }
            ApplyColumnWidth();
        }
        
        /// <summary>
        /// Gives the first column the width left after the five checkbox columns, the scroll bar
        /// allowance and a border offset. Across all columns the widths then add up to the form
        /// width, minus two borders and the offset. For example, with width 480, border 6, cell
        /// width 60 and rows that fit, the width is 480 − 12 − 300 − 20 − 2 = 146.
        /// </summary>
        private void ApplyColumnWidth()
        {
            // Total height that the group rows need, compared with the grid height below the
            // header to tell whether a vertical scroll bar will appear.
            int groupAreaHeight = scale.rowHeight * (alarmEventFilter.Groups.Count);
            int visibleGridViewHeight = smartGrid.Height - smartGrid.ColumnHeaderHeight;
            int borderOffset;
            if (groupAreaHeight <= visibleGridViewHeight)
            {   //if items in group are smaller than avaliable grid view height.
                borderOffset = 2;
            }
            else
            {  //items in group are greater than grid view height which requires a vertical scroll. 
                borderOffset = 13;
            }
            smartGrid.Columns[0].Width = scale.width - 2 * scale.controlBorderWidth - (smartGrid.Columns.Count - 1) * scale.cellWidth - scrollBarWidth - borderOffset;

        }

        /// <summary>
        /// Walks the rows through the form's CurrencyManager for the grid's data source, so it
        /// visits the DataView's rows. Each row's group is found with the filter's name indexer,
        /// and the five checkbox values are copied onto it.
        /// </summary>
        private void OnOkButtonClick(object sender, EventArgs e)
        {
            if (this.alarmEventFilter != null)
            {
                AlarmEventFilter alarmEventFilter = this.alarmEventFilter as AlarmEventFilter;
                foreach (DataRowView rowView in (this.BindingContext[smartGrid.DataSource] as CurrencyManager).List)
                {
                    DataRow row = rowView.Row;
                    string txt = row["GroupName"] as string;
                    alarmEventFilter[txt].Enabled = Convert.ToBoolean(row["Enabled"]);
                    alarmEventFilter[txt].ShowNormalAlarms = Convert.ToBoolean(row["Normal"]);
                    alarmEventFilter[txt].ShowActiveAlarms = Convert.ToBoolean(row["Active"]);
                    alarmEventFilter[txt].ShowInactiveAlarms = Convert.ToBoolean(row["Inactive"]);
                    alarmEventFilter[txt].ShowAcknowledgedAlarms = Convert.ToBoolean(row["Acknowledged"]);
                }
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Edits stay in the dialog's table, because only OK copies them to the filter's groups.
        /// </summary>
        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; everything else is handled by the base
            // form's Dispose.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Designer layout for a 480 by 265 form; SetScaledSize replaces these positions and sizes,
        /// and the button and label are registered as drawing primitives of the form.
        /// </summary>
        protected override void OnInitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            SymbolIntervalMapper symbolIntervalMapper1 = new SymbolIntervalMapper();
            SymbolIntervalMapper symbolIntervalMapper2 = new SymbolIntervalMapper();
            this.cancelButton = new Peldevio.ApplicationFramework.Controls.Controls.Button();
            this.okButton = new Peldevio.ApplicationFramework.Controls.Controls.Button();
            this.alarmEventFilterTitleLabel = new Peldevio.ApplicationFramework.Controls.Controls.Label();
            this.alarmInfoRectangleCF = new Peldevio.ApplicationFramework.Controls.Controls.RectangleCF();
            ((System.ComponentModel.ISupportInitialize)(this.cancelButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.okButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.alarmEventFilterTitleLabel)).BeginInit();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            this.cancelButton.Background = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127))))), System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), Peldevio.ApplicationFramework.Interfaces.FillDirection.ToBottom);
            this.cancelButton.BorderBrush = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), System.Drawing.Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.None);
            this.cancelButton.BorderThickness = new ThicknessCF(1, 1, 1, 1);
            this.cancelButton.FontSizePixels = 12;
            this.cancelButton.Foreground = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.cancelButton.Height = 40;
            this.cancelButton.IndicatorMargin = null;
            this.cancelButton.Left = 371;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.ScreenOwnerName = "AlarmEventFilterViewer";
            this.cancelButton.SymbolIntervalMapper = symbolIntervalMapper1;
            this.cancelButton.TextHeight = 14;
            this.cancelButton.TextValue = 0D;
            this.cancelButton.TextWidth = 91;
            this.cancelButton.Top = 217;
            this.cancelButton.Value = 0D;
            this.cancelButton.Width = 97;
            // 
            // okButton
            // 
            this.okButton.Background = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127))))), System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), Peldevio.ApplicationFramework.Interfaces.FillDirection.ToBottom);
            this.okButton.BorderBrush = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), System.Drawing.Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.None);
            this.okButton.BorderThickness = new ThicknessCF(1, 1, 1, 1);
            this.okButton.FontSizePixels = 12;
            this.okButton.Foreground = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.okButton.Height = 40;
            this.okButton.IndicatorMargin = null;
            this.okButton.Left = 268;
            this.okButton.Name = "okButton";
            this.okButton.ScreenOwnerName = "AlarmEventFilterViewer";
            this.okButton.SymbolIntervalMapper = symbolIntervalMapper2;
            this.okButton.TextHeight = 14;
            this.okButton.TextValue = 0D;
            this.okButton.TextWidth = 91;
            this.okButton.Top = 217;
            this.okButton.Value = 0D;
            this.okButton.Width = 97;
            // 
            // alarmEventFilterTitleLabel
            // 
            this.alarmEventFilterTitleLabel.FontSizePixels = 22;
            this.alarmEventFilterTitleLabel.Foreground = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.alarmEventFilterTitleLabel.Height = 21;
            this.alarmEventFilterTitleLabel.Left = 7;
            this.alarmEventFilterTitleLabel.Name = "alarmEventFilterTitleLabel";
            this.alarmEventFilterTitleLabel.ScreenOwnerName = "AlarmEventFilterViewer";
            this.alarmEventFilterTitleLabel.Top = 2;
            this.alarmEventFilterTitleLabel.Width = 95;
            // 
            // alarmInfoRectangleCF
            // 
            this.alarmInfoRectangleCF.BitmapEffect = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BitmapEffectCF();
            this.alarmInfoRectangleCF.Fill = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(70)))), ((int)(((byte)(130)))), ((int)(((byte)(180))))), System.Drawing.Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.None);
            this.alarmInfoRectangleCF.Height = 179;
            this.alarmInfoRectangleCF.Left = 12;
            this.alarmInfoRectangleCF.Name = "alarmInfoRectangleCF";
            this.alarmInfoRectangleCF.ScreenOwnerName = "AlarmEventFilterViewer";
            this.alarmInfoRectangleCF.Stroke = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(0, 0, 0), System.Drawing.Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.None);
            this.alarmInfoRectangleCF.Top = 34;
            this.alarmInfoRectangleCF.Width = 456;
            // 
            // AlarmEventFilterViewer
            // 
            this.Background = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(0, 114, 188), System.Drawing.Color.FromArgb(86, 188, 255), Peldevio.ApplicationFramework.Interfaces.FillDirection.ToBottomRight);
            this.BorderStyle = Peldevio.ApplicationFramework.Interfaces.ScreenBorderStyle.FixedSingle;
            this.ClientSize = new System.Drawing.Size(480, 265);
            this.ControlBox = false;
            this.DrawingPrimitives.Add(this.cancelButton);
            this.DrawingPrimitives.Add(this.okButton);
            this.DrawingPrimitives.Add(this.alarmEventFilterTitleLabel);
            this.DrawingPrimitives.Add(this.alarmInfoRectangleCF);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.InstanceName = null;
            this.Location = new System.Drawing.Point(0, 0);
            this.ModalScreen = true;
            this.Name = "AlarmEventFilterViewer";
            this.PopupScreen = true;
            this.ScreenID = ((ushort?)(null));
            this.ScreenTitle = "";
            this.StyleName = "PeldevioTemplate";
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            ((System.ComponentModel.ISupportInitialize)(this.cancelButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.okButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.alarmEventFilterTitleLabel)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
