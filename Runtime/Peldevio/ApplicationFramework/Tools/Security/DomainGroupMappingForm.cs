/*
 * Lets a user edit the domain group names attached to one security group in a modal popup dialog.
 * The constructor copies the group's names into a BindingList that backs the touch list box. Add
 * and Remove change only that working copy, and its ListChanged event keeps the Remove button's
 * enabled state current. OK writes the names back to the security group and closes with
 * DialogResult.OK. Cancel closes without writing anything back.
 */
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.TouchListBox;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    public class DomainGroupMappingForm : DialogForm
    {
        private const string FormName = "DomainGroupMappingForm";

        private readonly DomainLoginConfigurationSecurityGroup m_SecurityGroup;
        /// <summary>
        /// Working copy of the names being edited. It is read back only in StoreDomainGroups, so
        /// edits are discarded unless OK is pressed.
        /// </summary>
        private readonly BindingList<DomainGroup> m_DomainGroups = new BindingList<DomainGroup>();
        private IContainer components;
        private Label m_TitleLabel;
        private Label m_GroupLabel;
        private TextBox m_GroupTextBox;
        private TouchListBoxHostCF m_DomainGroupsListBox;
        private Button m_CancelButton;
        private Button m_OkButton;
        private Button m_AddButton;
        private Button m_RemoveButton;
        private Label m_DomainGroupsLabel;

        public DomainGroupMappingForm(DomainLoginConfigurationSecurityGroup securityGroup)
        {
            InitializeComponent();
            this.CenterOnScreen();
            // The text box starts empty, so Add stays disabled until OnGroupTextChanged sees
            // non-blank input.
            this.m_AddButton.Enabled = false;
            // Must be assigned before ApplyTexts and InitializeListBox, because both read the
            // security group.
            this.m_SecurityGroup = securityGroup;
            this.HookUpEvents();
            this.ApplyTexts();
            this.InitializeListBox();
            this.AdjustHeightToScreenResolution();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        protected override FontObject HeaderObject
        {
            get
            {
                return this.m_TitleLabel;
            }
        }

        private void InitializeListBox()
        {
            // Each stored name is wrapped in its own DomainGroup instance. The security group's
            // array is left untouched here.
            this.m_DomainGroups.AddRange(this.m_SecurityGroup.DomainGroups.Select(groupName => new DomainGroup(groupName)));
            this.m_DomainGroupsListBox.IsCheckedListBox = false;
            this.m_DomainGroupsListBox.DataMemberName = "";
            this.m_DomainGroupsListBox.DataSource = this.m_DomainGroups;
            // Called explicitly so the Remove button reflects the initial count, even if filling
            // the list raises no event.
            this.UpdateRemoveButtonEnabled();
        }

        private void HookUpEvents()
        {
            this.m_GroupTextBox.TextChanged += this.OnGroupTextChanged;
            this.m_AddButton.Click += this.OnAddClick;
            this.m_OkButton.Click += this.OnOkClick;
            this.m_RemoveButton.Click += this.OnRemoveClick;
            this.m_CancelButton.Click += this.OnCancelClick;
            this.m_DomainGroups.ListChanged += this.OnDomainGroupsListChanged;
        }

        private void OnGroupTextChanged(object sender, EventArgs e)
        {
            // Whitespace-only input such as "   " counts as blank and keeps Add disabled.
            m_AddButton.Enabled = !string.IsNullOrWhiteSpace(m_GroupTextBox.Text);
        }

        private void OnDomainGroupsListChanged(object sender, ListChangedEventArgs e)
        {
            this.UpdateRemoveButtonEnabled();
        }

        private void UpdateRemoveButtonEnabled()
        {
            // Depends only on the count, not on whether a row is selected; OnRemoveClick handles
            // the no-selection case.
            m_RemoveButton.Enabled = m_DomainGroups.Count != 0;
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            this.Close();
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            this.StoreDomainGroups();
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void OnAddClick(object sender, EventArgs e)
        {
            // The name is trimmed, so "  Admins " is stored as "Admins". Duplicates are not
            // checked. Clearing the box fires TextChanged, which disables Add again.
            this.m_DomainGroups.Add(new DomainGroup(m_GroupTextBox.Text.Trim()));
            this.m_GroupTextBox.Text = string.Empty;
        }

        private void OnRemoveClick(object sender, EventArgs e)
        {
            // With no row selected the cast yields null and nothing is removed.
            var selectedGroup = m_DomainGroupsListBox.SelectedItem as DomainGroup;
            if (selectedGroup != null)
            {
                // DomainGroup does not override Equals, so only this exact instance is removed,
                // even if another entry has the same name.
                m_DomainGroups.Remove(selectedGroup);
            }
        }

        private void ApplyTexts()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(DomainGroupMappingForm));
            this.m_CancelButton.Text = resources.GetString("cfw.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
            this.m_AddButton.Text = resources.GetString("cfy.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
            // The translated title is a format string, and the security group's name fills its {0}
            // placeholder.
            this.m_TitleLabel.Text = string.Format(resources.GetString("cfs.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation(), this.m_SecurityGroup.GroupName);
            this.m_OkButton.Text = resources.GetString("cfx.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
            this.m_DomainGroupsLabel.Text = resources.GetString("cga.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
            this.m_RemoveButton.Text = resources.GetString("cfz.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
            this.m_GroupLabel.Text = resources.GetString("cft.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
            this.ApplyResourcesOnForm();
        }

        private void AdjustHeightToScreenResolution()
        {
            // When no adjustment is reported, the designed 250-pixel layout is kept.
            if (!this.TryGetDeltaHeightForResizingDialogDependingOnScreenResolution(out var deltaHeight))
            {
                return;
            }
            // The bottom buttons shift down and the list grows by the same delta, so the spacing
            // is preserved. For example, with a delta of 100, OK and Cancel move from top 201 to
            // 301 and the list grows from 128 to 228.
            base.Height += deltaHeight;
            this.m_CancelButton.Top += deltaHeight;
            this.m_RemoveButton.Top += deltaHeight;
            this.m_OkButton.Top += deltaHeight;
            this.m_DomainGroupsListBox.Height += deltaHeight;
        }

        private void StoreDomainGroups()
        {
            // Replaces the whole array with a new one in the list's current order; removed names
            // disappear and duplicates are kept.
            m_SecurityGroup.DomainGroups = m_DomainGroups.Select(domainGroup => domainGroup.Name).ToArray();
        }

        /// <summary>
        /// Builds and styles the controls for a 425×250 client area, which
        /// AdjustHeightToScreenResolution may stretch later.
        /// </summary>
        protected override void OnInitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_TitleLabel = new Label();
            this.m_GroupLabel = new Label();
            this.m_GroupTextBox = new TextBox();
            this.m_DomainGroupsListBox = new TouchListBoxHostCF();
            this.m_CancelButton = new Button();
            this.m_OkButton = new Button();
            this.m_AddButton = new Button();
            this.m_RemoveButton = new Button();
            this.m_DomainGroupsLabel = new Label();
            ((ISupportInitialize)this.m_TitleLabel).BeginInit();
            ((ISupportInitialize)this.m_GroupLabel).BeginInit();
            ((ISupportInitialize)this.m_GroupTextBox).BeginInit();
            ((ISupportInitialize)this.m_DomainGroupsListBox).BeginInit();
            ((ISupportInitialize)this.m_CancelButton).BeginInit();
            ((ISupportInitialize)this.m_OkButton).BeginInit();
            ((ISupportInitialize)this.m_AddButton).BeginInit();
            ((ISupportInitialize)this.m_RemoveButton).BeginInit();
            ((ISupportInitialize)this.m_DomainGroupsLabel).BeginInit();
            base.Background = new BrushCF(Color.FromArgb(0, 114, 188), Color.FromArgb(86, 188, 255), Peldevio.ApplicationFramework.Interfaces.FillDirection.Vertical);
            this.BorderStyle = Peldevio.ApplicationFramework.Interfaces.ScreenBorderStyle.Raised;
            base.ClientSize = new System.Drawing.Size(425, 250);
            this.ControlBox = false;
            this.m_TitleLabel.FontSizePixels = 22;
            this.m_TitleLabel.Foreground = Color.FromArgb(255, 255, 255);
            this.m_TitleLabel.Height = 21;
            this.m_TitleLabel.Name = "lblTitle";
            this.m_TitleLabel.ScreenOwnerName = "DomainGroupMappingForm";
            this.m_TitleLabel.Top = 2;
            this.m_GroupLabel.FontSizePixels = 14;
            this.m_GroupLabel.Foreground = Color.FromArgb(255, 255, 255);
            this.m_GroupLabel.Height = 21;
            this.m_GroupLabel.Left = 10;
            this.m_GroupLabel.Name = "lblGroupsToBeMappedTo";
            this.m_GroupLabel.ScreenOwnerName = "DomainGroupMappingForm";
            this.m_GroupLabel.Top = 37;
            this.m_GroupLabel.Width = 57;
            this.m_GroupTextBox.Background = new BrushCF(Color.FromArgb(255, 255, 255), Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.Solid);
            this.m_GroupTextBox.BorderBrush = new BrushCF(Color.FromArgb(143, 164, 190), Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.Solid);
            this.m_GroupTextBox.BorderThickness = new ThicknessCF(1, 1, 1, 1);
            this.m_GroupTextBox.FontSizePixels = 11;
            this.m_GroupTextBox.Height = 28;
            this.m_GroupTextBox.IsNumeric = false;
            this.m_GroupTextBox.Left = 10;
            this.m_GroupTextBox.Name = "txtValue";
            this.m_GroupTextBox.ScreenOwnerName = "DomainGroupMappingForm";
            this.m_GroupTextBox.TextVerticalAlignment = "Middle";
            this.m_GroupTextBox.Top = 58;
            this.m_GroupTextBox.Width = 304;
            this.m_DomainGroupsLabel.FontSizePixels = 14;
            this.m_DomainGroupsLabel.Foreground = Color.FromArgb(255, 255, 255);
            this.m_DomainGroupsLabel.Height = 21;
            this.m_DomainGroupsLabel.Left = 10;
            this.m_DomainGroupsLabel.Name = "lblDomainGroups";
            this.m_DomainGroupsLabel.ScreenOwnerName = "DomainGroupMappingForm";
            this.m_DomainGroupsLabel.Top = 95;
            this.m_DomainGroupsLabel.Width = 57;
            this.m_DomainGroupsListBox.AlternateBackground = new BrushCF(Color.FromArgb(164, 161, 161), Color.FromArgb(107, 107, 107), Peldevio.ApplicationFramework.Interfaces.FillDirection.BackwardDiagonal);
            this.m_DomainGroupsListBox.AlternateForeground = Color.FromArgb(232, 232, 232);
            this.m_DomainGroupsListBox.Background = new BrushCF(Color.White, Color.FromArgb(236, 236, 236), Peldevio.ApplicationFramework.Interfaces.FillDirection.BackwardDiagonal);
            this.m_DomainGroupsListBox.BorderColor = Color.White;
            this.m_DomainGroupsListBox.BorderThickness = 1;
            this.m_DomainGroupsListBox.FontName = "Microsoft Sans Serif";
            this.m_DomainGroupsListBox.FontSize = 18;
            this.m_DomainGroupsListBox.Foreground = Color.Black;
            this.m_DomainGroupsListBox.IsSeparatorVisible = true;
            this.m_DomainGroupsListBox.ItemHeight = 30;
            this.m_DomainGroupsListBox.Left = 10;
            this.m_DomainGroupsListBox.Name = "lstProductType";
            this.m_DomainGroupsListBox.ScrollBarWidth = 20;
            this.m_DomainGroupsListBox.SelectedBackground = new BrushCF(Color.FromArgb(15, 136, 255), Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.Solid);
            this.m_DomainGroupsListBox.SelectedForeground = Color.White;
            this.m_DomainGroupsListBox.SeparatorColor = Color.White;
            this.m_DomainGroupsListBox.Width = 405;
            this.m_DomainGroupsListBox.Height = 128;
            this.m_DomainGroupsListBox.TouchScrollSensitivity = 8;
            this.m_DomainGroupsListBox.Top = 116;
            base.Controls.Add(this.m_DomainGroupsListBox);
            this.m_CancelButton.Background = new BrushCF(Color.FromArgb(127, 127, 127), Color.FromArgb(0, 0, 0), Peldevio.ApplicationFramework.Interfaces.FillDirection.BackwardDiagonal);
            this.m_CancelButton.BorderBrush = new BrushCF(Color.FromArgb(0, 0, 0), Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.Solid);
            this.m_CancelButton.BorderThickness = new ThicknessCF(1, 1, 1, 1);
            this.m_CancelButton.FontSizePixels = 12;
            this.m_CancelButton.Foreground = Color.FromArgb(255, 255, 255);
            this.m_CancelButton.Height = 40;
            this.m_CancelButton.IndicatorMargin = null;
            this.m_CancelButton.Left = 317;
            this.m_CancelButton.Name = "btnNo";
            this.m_CancelButton.ScreenOwnerName = "DomainGroupMappingForm";
            this.m_CancelButton.TextHeight = 14;
            this.m_CancelButton.TextValue = 0d;
            this.m_CancelButton.TextWidth = 91;
            this.m_CancelButton.Top = 201;
            this.m_CancelButton.Value = 0d;
            this.m_CancelButton.Width = 97;
            this.m_OkButton.Background = new BrushCF(Color.FromArgb(127, 127, 127), Color.FromArgb(0, 0, 0), Peldevio.ApplicationFramework.Interfaces.FillDirection.BackwardDiagonal);
            this.m_OkButton.BorderBrush = new BrushCF(Color.FromArgb(0, 0, 0), Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.Solid);
            this.m_OkButton.BorderThickness = new ThicknessCF(1, 1, 1, 1);
            this.m_OkButton.FontSizePixels = 12;
            this.m_OkButton.Foreground = Color.FromArgb(255, 255, 255);
            this.m_OkButton.Height = 40;
            this.m_OkButton.IndicatorMargin = null;
            this.m_OkButton.Left = 215;
            this.m_OkButton.Name = "btnYes";
            this.m_OkButton.ScreenOwnerName = "DomainGroupMappingForm";
            this.m_OkButton.TextHeight = 14;
            this.m_OkButton.TextValue = 0d;
            this.m_OkButton.TextWidth = 91;
            this.m_OkButton.Top = 201;
            this.m_OkButton.Value = 0d;
            this.m_OkButton.Width = 97;
            this.m_AddButton.Background = new BrushCF(Color.FromArgb(127, 127, 127), Color.FromArgb(0, 0, 0), Peldevio.ApplicationFramework.Interfaces.FillDirection.BackwardDiagonal);
            this.m_AddButton.BorderBrush = new BrushCF(Color.FromArgb(0, 0, 0), Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.Solid);
            this.m_AddButton.BorderThickness = new ThicknessCF(1, 1, 1, 1);
            this.m_AddButton.FontSizePixels = 12;
            this.m_AddButton.Foreground = Color.FromArgb(255, 255, 255);
            this.m_AddButton.Height = 40;
            this.m_AddButton.IndicatorMargin = null;
            this.m_AddButton.Left = 318;
            this.m_AddButton.Name = "btnAdd";
            this.m_AddButton.ScreenOwnerName = "DomainGroupMappingForm";
            this.m_AddButton.TextHeight = 14;
            this.m_AddButton.TextValue = 0d;
            this.m_AddButton.TextWidth = 91;
            this.m_AddButton.Top = 52;
            this.m_AddButton.Value = 0d;
            this.m_AddButton.Width = 97;
            this.m_RemoveButton.Background = new BrushCF(Color.FromArgb(127, 127, 127), Color.FromArgb(0, 0, 0), Peldevio.ApplicationFramework.Interfaces.FillDirection.BackwardDiagonal);
            this.m_RemoveButton.BorderBrush = new BrushCF(Color.FromArgb(0, 0, 0), Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.Solid);
            this.m_RemoveButton.BorderThickness = new ThicknessCF(1, 1, 1, 1);
            this.m_RemoveButton.FontSizePixels = 12;
            this.m_RemoveButton.Foreground = Color.FromArgb(255, 255, 255);
            this.m_RemoveButton.Height = 40;
            this.m_RemoveButton.IndicatorMargin = null;
            this.m_RemoveButton.Left = 10;
            this.m_RemoveButton.Name = "btnCancel";
            this.m_RemoveButton.ScreenOwnerName = "DomainGroupMappingForm";
            this.m_RemoveButton.TextHeight = 14;
            this.m_RemoveButton.TextValue = 0d;
            this.m_RemoveButton.TextWidth = 91;
            this.m_RemoveButton.Top = 135;
            this.m_RemoveButton.Value = 0d;
            this.m_RemoveButton.Width = 405;
            base.DrawingPrimitives.Add(this.m_TitleLabel);
            base.DrawingPrimitives.Add(this.m_GroupLabel);
            base.DrawingPrimitives.Add(this.m_GroupTextBox);
            base.DrawingPrimitives.Add(this.m_CancelButton);
            base.DrawingPrimitives.Add(this.m_OkButton);
            base.DrawingPrimitives.Add(this.m_AddButton);
            base.DrawingPrimitives.Add(this.m_RemoveButton);
            base.DrawingPrimitives.Add(this.m_DomainGroupsLabel);
            base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            base.InstanceName = null;
            base.Location = new System.Drawing.Point(0, 0);
            base.ModalScreen = true;
            base.Name = "DomainGroupMappingForm";
            base.PopupScreen = true;
            this.ScreenID = null;
            this.ScreenTitle = "";
            this.StyleName = "";
            base.WindowState = System.Windows.Forms.FormWindowState.Normal;
            ((ISupportInitialize)this.m_TitleLabel).EndInit();
            ((ISupportInitialize)this.m_GroupLabel).EndInit();
            ((ISupportInitialize)this.m_GroupTextBox).EndInit();
            ((ISupportInitialize)this.m_DomainGroupsListBox).EndInit();
            ((ISupportInitialize)this.m_CancelButton).EndInit();
            ((ISupportInitialize)this.m_OkButton).EndInit();
            ((ISupportInitialize)this.m_AddButton).EndInit();
            ((ISupportInitialize)this.m_RemoveButton).EndInit();
            ((ISupportInitialize)this.m_DomainGroupsLabel).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Wraps each name in its own object so that list removal works by instance rather than by
        /// string value.
        /// </summary>
        private class DomainGroup
        {
            public DomainGroup(string name)
            {
                this.Name = name;
            }

            public string Name { get; }
        }
    }
}
