/*
 * A modal dialog for picking one tag from a supplied sequence, narrowed by a case-insensitive
 * substring filter typed into a text box. The constructor builds the controls and calls LoadData.
 * LoadData installs a fresh tag enumerator and asks the combo box to load, and each ItemAdding
 * request then pulls the next tag from that shared enumerator until it runs out. A change to the
 * effective filter rebuilds the enumerator, reloads the list and re-reads the selection; the
 * placeholder text counts as an empty filter. OK, or Return with a tag selected, closes the dialog
 * with DialogResult.OK and leaves the choice in SelectedTag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.TouchComboBox;
using Button = Peldevio.ApplicationFramework.Controls.Controls.Button;
using Label = Peldevio.ApplicationFramework.Controls.Controls.Label;

namespace Peldevio.ApplicationFramework.Controls.TagMonitor
{
    public class AddTagDialog : DialogForm
    {
        #region private fields

        /// <summary>
        /// Placeholder shown in the filter box while it is empty and unfocused; GetFilterText
        /// treats a box holding exactly this text as having no filter.
        /// </summary>
        private static readonly string FilterText = Peldevio.ApplicationFramework.Resources.Texts.TextsCF.Filter.GetTranslation();
        /// <summary>
        /// Effective filter the list was last loaded for. It starts null, so the first TextChanged
        /// always reloads, because GetFilterText never returns null.
        /// </summary>
        private string _lastFilter;
        private readonly IEnumerable<IBasicTag> _tags;
        /// <summary>
        /// Shared between LoadData, which replaces it, and OnItemAdding, which consumes it one tag
        /// per item request.
        /// </summary>
        private IEnumerator<IBasicTag> _tagEnumerator;
        private IBasicTag _selectedTag;

        #region Designer

        private IContainer components = null;
        private TouchComboBoxHostCF _tagSelector;
        private FilterTextBox _filterTextBox;
        private Button _okButton;
        private Button _cancelButton;
        private Label _headerLabel;

        #endregion

        #endregion

        /// <summary>
        /// The tags argument must not be null, because LoadData immediately calls GetEnumerator on
        /// it or on a Where query over it.
        /// </summary>
        public AddTagDialog(IEnumerable<IBasicTag> tags)
        {
            InitializeComponent();
            _okButton.Text = Peldevio.ApplicationFramework.Resources.Texts.TextsCF.Ok.GetTranslation();
            _cancelButton.Text = Peldevio.ApplicationFramework.Resources.Texts.TextsCF.Cancel.GetTranslation();
            _tags = tags;
            // The box still shows the placeholder at this point, so the first load lists every tag
            // in source order.
            LoadData();
        }

        public IBasicTag SelectedTag
        {
            get
            {
                return _selectedTag;
            }

            private set
            {
                _selectedTag = value;
            }
        }

        protected override FontObject HeaderObject
        {
            get
            {
                return _headerLabel;
            }
        }

        protected override void OnInitializeComponent()
        {
            InitializeDialogComponent();
        }

        private void OnSelectedValueChanged(object sender, EventArgs e)
        {
            // The cast yields null when nothing is selected or the item is not a tag, and that
            // disables OK.
            SelectedTag = _tagSelector.SelectedItem as IBasicTag;
            UpdateOkButton();
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            // Acts as an if: skip the reload when the effective filter is unchanged. For example,
            // when focus swaps the placeholder for an empty string, both map to "".
            while(_lastFilter == GetFilterText())
            {
                return;
            }

            LoadData();

            // The previously selected tag may have been filtered out, so the selection is re-read
            // from the freshly loaded list.
            SelectedTag = _tagSelector.SelectedItem as IBasicTag;

            UpdateOkButton();
            // Recorded only after the reload, so the next comparison is against the filter the
            // list now reflects.
            _lastFilter = GetFilterText();
        }

        private void OnFilterGotFocus(object sender, EventArgs e)
        {
            // Clearing the placeholder raises TextChanged, which normally maps to the same empty
            // filter and so does not reload.
            if(_filterTextBox.Text == FilterText)
            {
                _filterTextBox.Text = string.Empty;
            }
        }

        private void OnFilterLostFocus(object sender, EventArgs e)
        {
            HideKeyboard();

            // Restoring the placeholder keeps the filter effectively empty, because GetFilterText
            // maps it back to "".
            if(_filterTextBox.Text == string.Empty)
            {
                _filterTextBox.Text = FilterText;
            }
        }

        private void OnFilterKeyDown(object sender, KeyEventArgs e)
        {
            Keys keyData = e.KeyData;
            // Return confirms only when a tag is selected. This handler is also attached to the
            // combo box's KeyDown, so Return works from either control.
            if((SelectedTag != null) && keyData == Keys.Return)
            {
                OnOkButtonClick(this, e);
            }
        }

        private void OnItemAdding(object sender, TouchComboBoxItemAddingEventArgs e)
        {
            // Each item request takes exactly one tag. Once the sequence is exhausted, the request
            // is cancelled instead of being given data.
            if(_tagEnumerator.MoveNext())
            {
                e.Data = _tagEnumerator.Current;
            }
            else
            {
                e.Cancel = true;
            }
        }

        private void OnOkButtonClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void LoadData()
        {
            // The enumerator must be replaced before LoadDataManually, because the item requests
            // it triggers read _tagEnumerator. Clear drops the items from the previous filter.
            _tagEnumerator = GetTagEnumerator();
            _tagSelector.Clear();
            _tagSelector.LoadDataManually();
        }

        private void UpdateOkButton()
        {
            // OK is enabled exactly when a tag is selected.
            _okButton.Enabled = !(SelectedTag == null);
        }

        private IEnumerator<IBasicTag> GetTagEnumerator()
        {
            // Where is lazy, so IsMatch runs only as the combo box pulls items, and each call
            // re-reads the filter box text.
            return (GetFilterText() == string.Empty) ? _tags.GetEnumerator() : _tags.Where(IsMatch).GetEnumerator();
        }

        /// <summary>
        /// The while-return blocks act as ifs. Text equal to the placeholder gives "", an empty box
        /// gives "", and "ab" gives "ab". A user who types exactly the placeholder word therefore
        /// gets no filtering.
        /// </summary>
        private string GetFilterText()
        {
            while(_filterTextBox.Text == FilterText)
            {
                return string.Empty;
            }

            while(_filterTextBox.Text == string.Empty)
            {
                return string.Empty;
            }

            return _filterTextBox.Text;
        }

        private bool IsMatch(IBasicTag tag)
        {
            // Case-insensitive substring test. For example, the filter "temp" is found at index 6
            // in "Motor_Temperature", so that tag matches; any position counts, including 0.
            return tag.Name.IndexOf(GetFilterText(), StringComparison.OrdinalIgnoreCase) > -1;
        }

        protected override void Dispose(bool disposing)
        {
            // The while/break pairs behave as nested ifs: components are disposed only when
            // disposing is true and the container exists. The base Dispose runs in every case.
            while(disposing)
            {
                while(!(components == null))
                {
                    components.Dispose();
                    break;
                }
                break;
            }

            base.Dispose(disposing);
        }

        #region Designer

        /// <summary>
        /// Creates the child controls, styles them and wires their events. The filter box and
        /// buttons are added as drawing primitives, while the combo box is added as a real child
        /// control.
        /// </summary>
        private void InitializeDialogComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddTagDialog));
            _headerLabel = new Peldevio.ApplicationFramework.Controls.Controls.Label();
            _filterTextBox = new Peldevio.ApplicationFramework.Controls.TagMonitor.FilterTextBox();
            _tagSelector = new Peldevio.ApplicationFramework.Controls.TouchComboBox.TouchComboBoxHostCF();
            _okButton = new Peldevio.ApplicationFramework.Controls.Controls.Button();
            _cancelButton = new Peldevio.ApplicationFramework.Controls.Controls.Button();
            ((ISupportInitialize) (_tagSelector)).BeginInit();
            ((ISupportInitialize) (_filterTextBox)).BeginInit();
            ((ISupportInitialize) (_okButton)).BeginInit();
            ((ISupportInitialize) (_cancelButton)).BeginInit();
            ((ISupportInitialize) (_headerLabel)).BeginInit();
            // Paired with ResumeLayout(false) at the end, so layout does not run while properties
            // are being set.
            SuspendLayout();
            // 
            // _filterTextBox
            // 
            _filterTextBox.Name = "acx";
            _filterTextBox.Background = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))))
            , System.Drawing.Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.None);
            _filterTextBox.BorderBrush = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(143)))), ((int)(((byte)(164)))), ((int)(((byte)(190))))), System.Drawing.Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.None);
            _filterTextBox.BorderThickness = new Peldevio.ApplicationFramework.Common.Graphics.Logic.ThicknessCF(1, 1, 1, 1);
            _filterTextBox.FontSizePixels = 10;
            _filterTextBox.Left = 10;
            _filterTextBox.Top = 10;
            _filterTextBox.Width = 300;
            _filterTextBox.Height = 28;
            _filterTextBox.IsNumeric = false;
            _filterTextBox.ScreenOwnerName = "AddTag";
            _filterTextBox.TextVerticalAlignment = "Center";
            // The box starts out showing the placeholder, so the initial filter is empty.
            _filterTextBox.Text = Peldevio.ApplicationFramework.Resources.Texts.TextsCF.Filter;
            _filterTextBox.TextChanged += new EventHandler(OnTextChanged);
            _filterTextBox.GotFocus += new EventHandler(OnFilterGotFocus);
            _filterTextBox.LostFocus += new EventHandler(OnFilterLostFocus);
            _filterTextBox.KeyDown += new KeyEventHandler(OnFilterKeyDown);
            // 
            // _tagSelector
            // 
            _tagSelector.AlternateBackground = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(161)))), ((int)(((byte)(161))))), System.Drawing.Color.FromArgb(((int)(((byte)(107)))), ((int)(((byte)(107)))), ((int)(((byte)(107))))), Peldevio.ApplicationFramework.Interfaces.FillDirection.Horizontal);
            _tagSelector.AlternateForeground = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            _tagSelector.ArrowBoxWidth = 30;
            _tagSelector.AutoSizeItemHeight = true;
            _tagSelector.Background = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.White, System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236))))), Peldevio.ApplicationFramework.Interfaces.FillDirection.Horizontal);
            _tagSelector.BorderColor = System.Drawing.SystemColors.WindowFrame;
            _tagSelector.BorderThickness = 1;
            _tagSelector.FontName = "Microsoft Sans Serif";
            _tagSelector.FontSize = 16;
            _tagSelector.Foreground = System.Drawing.Color.Black;
            _tagSelector.IsSeparatorVisible = true;
            _tagSelector.ItemHeight = 35;
            _tagSelector.Location = new System.Drawing.Point(10, 45);
            _tagSelector.Name = "_tagSelector";
            _tagSelector.ScrollBarWidth = 20;
            _tagSelector.SelectedBackground = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(136)))), ((int)(((byte)(255))))), System.Drawing.Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.None);
            _tagSelector.SelectedForeground = System.Drawing.Color.White;
            _tagSelector.SeparatorColor = System.Drawing.Color.White;
            _tagSelector.Size = new System.Drawing.Size(300, 34);
            _tagSelector.TouchScrollSensitivity = 8;
            // With delay loading, items are not bound from a source. LoadDataManually and
            // OnItemAdding supply them one tag at a time, and DisplayMember shows each tag's Name.
            _tagSelector.DelayLoad = true;
            _tagSelector.DisplayMember = "Name";
            _tagSelector.ItemAdding += new EventHandler<TouchComboBoxItemAddingEventArgs>(OnItemAdding);
            _tagSelector.SelectedValueChanged += new EventHandler(OnSelectedValueChanged);
            // Shares the filter box's key handler so that Return in the list also confirms the
            // selection.
            _tagSelector.KeyDown += new KeyEventHandler(OnFilterKeyDown);
            // 
            // _okButton
            // 
            resources.ApplyResources(_okButton, "_okButton");
            _okButton.Name = "_okButton";
            // OK starts disabled until OnSelectedValueChanged or OnTextChanged sees a selected
            // tag.
            _okButton.Enabled = false;
            _okButton.Left = 80;
            _okButton.Top = 95;
            _okButton.Width = 110;
            _okButton.Height = 35;
            _okButton.Click += new EventHandler(OnOkButtonClick);
            // 
            // _cancelButton
            // 
            resources.ApplyResources(_cancelButton, "_cancelButton");
            _cancelButton.Name = "_cancelButton";
            _cancelButton.Left = 200;
            _cancelButton.Top = 95;
            _cancelButton.Width = 110;
            _cancelButton.Height = 35;
            _cancelButton.Click += new EventHandler(OnCancelButtonClick);
            // 
            // _headerLabel
            // 
            _headerLabel.Name = "_headerLabel";
            // 
            // AddTagDialog
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            Width = 320;
            Height = 140;
            ControlBox = false;
            // Order matters only to how the primitives are drawn. The filter text box and buttons
            // are drawn by the form, while the combo box handles its own painting and input as a
            // control.
            DrawingPrimitives.Add(_filterTextBox);
            Controls.Add(_tagSelector);
            DrawingPrimitives.Add(_cancelButton);
            DrawingPrimitives.Add(_okButton);
            MinimizeBox = false;
            Name = "AddTagDialog";
            TopMost = true;
            ((ISupportInitialize)(_tagSelector)).EndInit();
            ((ISupportInitialize)(_filterTextBox)).EndInit();
            ((ISupportInitialize)(_okButton)).EndInit();
            ((ISupportInitialize)(_cancelButton)).EndInit();
            ((ISupportInitialize)(_headerLabel)).EndInit();
            ResumeLayout(false);

        }

        #endregion
    }
}
