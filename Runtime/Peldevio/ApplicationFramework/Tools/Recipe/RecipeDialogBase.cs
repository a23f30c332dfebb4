/*
 * A modal popup dialog base that lists recipe fields by their FieldName and copies the selected
 * field's name into a text box below the list. The constructor builds the controls, then grows the
 * dialog, loads the picture, applies translations and hooks the list and Cancel events. Derived
 * classes reach the header, name box, left button and list through protected properties, give the
 * left button its text and behaviour, and assign SelectedField. Setting DataSource resets both the
 * selection and the name box.
 */
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Extensions;
using Peldevio.ApplicationFramework.Controls.Symbol;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
    // The controls of Peldevio.ApplicationFramework.Controls, not Tools.Controls
    using Controls = Peldevio.ApplicationFramework.Controls;

    public class RecipeDialogBase : DialogForm
    {
        private RecipeField selectedField;
        private IContainer components;
        private Controls.TouchListBox.TouchListBoxHostCF recipeTouchListBox;
        private Controls.Controls.Button buttonSign;
        private Controls.Controls.Button buttonCancel;
        private Controls.Symbol.PictureCF pictureCF1;
        private Controls.Controls.Label labelHeader;
        private Controls.Controls.Label labelFieldName;
        private Controls.Controls.TextBox textBoxFieldName;

        public RecipeDialogBase()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it moves and resizes controls that are
            // created there.
            AdjustSizeToFitVirtualKeyboard();
            if(this.pictureCF1 != null)
                PictureCFExtension.LoadSystemImage(this.pictureCF1, StringResolver.Resolve("", 57627));
            // The Cancel and name-label texts are assigned after ApplyResourcesOnForm, so these
            // translations are the values that remain.
            this.ApplyResourcesOnForm();
            this.buttonCancel.Text = TextsCF.Cancel.GetTranslation();
            this.labelFieldName.Text = TextsCF.RecipeName.GetTranslation();
            this.RecipeTouchListBox.SelectedValueChanged += new EventHandler(RecipeTouchListBox_SelectedValueChanged);
            this.buttonCancel.Click += new EventHandler(CancelButton_Click);
        }

        /// <summary>
        /// When no delta is available, the designer layout is kept unchanged. With a delta of 30,
        /// the form and the list both grow by 30, and everything below the list moves down by 30:
        /// the button tops go from 223 to 253 and the name box from 191 to 221, so the gaps to the
        /// list stay the same.
        /// </summary>
        private void AdjustSizeToFitVirtualKeyboard()
        {
            int deltaHeightBasedOnScreenResolution;
            if(!TryGetDeltaHeightForResizingDialogDependingOnScreenResolution(out deltaHeightBasedOnScreenResolution))
                return;

            this.Height = this.Height + deltaHeightBasedOnScreenResolution;
            this.RecipeTouchListBox.Height = RecipeTouchListBox.Height + deltaHeightBasedOnScreenResolution;
            this.buttonSign.Top = this.buttonSign.Top + deltaHeightBasedOnScreenResolution;
            this.buttonCancel.Top = this.buttonCancel.Top + deltaHeightBasedOnScreenResolution;
            this.labelFieldName.Top = this.labelFieldName.Top + deltaHeightBasedOnScreenResolution;
            this.textBoxFieldName.Top = this.textBoxFieldName.Top + deltaHeightBasedOnScreenResolution;
        }

        void CancelButton_Click(object sender, EventArgs e)
        {
            // DialogResult is set before Close so the caller reads Cancel once the dialog has
            // closed.
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override Controls.Controls.FontObject HeaderObject
        {
            get
            {
                return labelHeader;
            }
        }

        protected string Header
        {
            get
            {
                return labelHeader.Text;
            }
            set
            {
                labelHeader.Text = value;
            }
        }

        protected Controls.Controls.TextBox NameTextBox
        {
            get { return textBoxFieldName; }
        }

        protected Controls.Controls.Button LeftButton
        {
            get { return this.buttonSign; }
        }


        protected Controls.TouchListBox.TouchListBoxHostCF RecipeTouchListBox
        {
            get { return recipeTouchListBox; }
        }

        public IList<RecipeField> DataSource
        {
            set
            {
                // The list shows each item's FieldName property.
                RecipeTouchListBox.DataMemberName = "FieldName";
                RecipeTouchListBox.DataSource = value;
                // Clears the previous name and selection so no stale entry survives a new list.
                this.NameTextBox.Text = string.Empty;
                this.RecipeTouchListBox.SelectedItem = null;
                this.Invalidate();
            }
        }

        public RecipeField SelectedField
        {
            get { return selectedField; }
            // This class never assigns the field; derived classes set it.
            protected set { selectedField = value; }
        }

        protected virtual void ShowErrorDialog(string errorMessage)
        {
            // If no message box service is registered, the error is not shown at all.
            var messageBox = Core.Api.Service.ServiceContainerCF.GetServiceSafe<Peldevio.ApplicationFramework.Interfaces.IMessageBoxServiceCF>();
            if(messageBox != null)
            {
                // The caption is the dialog's own Text, and the box has a single OK button.
                messageBox.Show(errorMessage, this.Text,
                    Peldevio.ApplicationFramework.Interfaces.PeldevioMessageBoxButtons.OK,
                    Peldevio.ApplicationFramework.Interfaces.PeldevioMessageBoxIcon.Exclamation,
                    Peldevio.ApplicationFramework.Interfaces.PeldevioMessageBoxDefaultButton.Button1,
                    Peldevio.ApplicationFramework.Interfaces.PeldevioDialogResult.OK);
            }
        }

        void RecipeTouchListBox_SelectedValueChanged(object sender, EventArgs e)
        {
            if(this.RecipeTouchListBox.SelectedItem != null)
            {
                var item = this.RecipeTouchListBox.SelectedItem as RecipeField;
                // A selected item that is not a RecipeField leaves the name box unchanged and
                // skips the redraw.
                if(item == null)
                    return;

                this.NameTextBox.Text = item.FieldName;
            }
            else
                this.NameTextBox.Text = string.Empty;

            this.Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                if(this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #region Windows friendly 

        /// <summary>
        /// Creates all controls between BeginInit/EndInit and SuspendLayout/ResumeLayout. Only the
        /// list is added to Controls; the other six go to DrawingPrimitives. The client area is 400
        /// by 270.
        /// </summary>
        protected override void OnInitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelHeader = new Controls.Controls.Label();
            this.buttonCancel = new Controls.Controls.Button();
            this.buttonSign = new Controls.Controls.Button();
            this.pictureCF1 = new PictureCF();
            this.labelFieldName = new Controls.Controls.Label();
            this.textBoxFieldName = new Controls.Controls.TextBox();
            this.recipeTouchListBox = new Controls.TouchListBox.TouchListBoxHostCF();
            ((System.ComponentModel.ISupportInitialize)(this.recipeTouchListBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonCancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonSign)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureCF1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.labelHeader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.labelFieldName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxFieldName)).BeginInit();
            this.SuspendLayout();

            // 
            // buttonCancel
            // 

            this.buttonCancel.BorderBrush = new Common.Graphics.Logic.BrushCF(Color.FromArgb(0, 0, 0), Color.Empty);
            this.buttonCancel.BorderThickness = new Common.Graphics.Logic.ThicknessCF(1, 1, 1, 1);
            this.buttonCancel.Background = new Common.Graphics.Logic.BrushCF(Color.FromArgb(127, 127, 127), Color.FromArgb(0, 0, 0), Peldevio.ApplicationFramework.Interfaces.FillDirection.LeftRight);
            this.buttonCancel.FontSizePixels = 12;
            this.buttonCancel.Foreground = Color.FromArgb(255, 255, 255);
            this.buttonCancel.Height = 40;
            this.buttonCancel.IndicatorMargin = null;
            this.buttonCancel.Left = 292;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.ScreenOwnerName = "RecipeDialogForm";
            this.buttonCancel.SymbolIntervalMapper = new SymbolIntervalMapper();
            this.buttonCancel.TextHeight = 14;
            this.buttonCancel.TextValue = 0;
            this.buttonCancel.TextWidth = 91;
            this.buttonCancel.Top = 223;
            this.buttonCancel.Value = 0;
            this.buttonCancel.Width = 97;

            // 
            // buttonSign
            // 
            this.buttonSign.BorderBrush = new Common.Graphics.Logic.BrushCF(Color.FromArgb(0, 0, 0), Color.Empty);
            this.buttonSign.BorderThickness = new Common.Graphics.Logic.ThicknessCF(1, 1, 1, 1);
            this.buttonSign.Background = new Common.Graphics.Logic.BrushCF(Color.FromArgb(127, 127, 127), Color.FromArgb(0, 0, 0), Peldevio.ApplicationFramework.Interfaces.FillDirection.LeftRight);
            this.buttonSign.FontSizePixels = 12;
            this.buttonSign.Foreground = Color.FromArgb(255, 255, 255);
            this.buttonSign.Height = 40;
            this.buttonSign.IndicatorMargin = null;
            this.buttonSign.Left = 186;
            this.buttonSign.Name = "buttonSign";
            this.buttonSign.ScreenOwnerName = "RecipeDialogForm";
            this.buttonSign.SymbolIntervalMapper = new SymbolIntervalMapper();
            this.buttonSign.TextHeight = 14;
            this.buttonSign.TextValue = 0;
            this.buttonSign.TextWidth = 91;
            this.buttonSign.Top = 223;
            this.buttonSign.Value = 0;
            this.buttonSign.Width = 97;

            // 
            // recipeTouchListBox
            // 
            this.recipeTouchListBox.AlternateBackground = new Common.Graphics.Logic.BrushCF(Color.FromArgb(164, 161, 161), Color.FromArgb(107, 107, 107), Peldevio.ApplicationFramework.Interfaces.FillDirection.LeftRight);
            this.recipeTouchListBox.AlternateForeground = Color.FromArgb(232, 232, 232);
            this.recipeTouchListBox.Background = new Common.Graphics.Logic.BrushCF(Color.White, Color.FromArgb(236, 236, 236), Peldevio.ApplicationFramework.Interfaces.FillDirection.LeftRight);
            this.recipeTouchListBox.BorderColor = Color.White;
            this.recipeTouchListBox.BorderThickness = 1;
            this.recipeTouchListBox.FontName = "Tahoma";
            this.recipeTouchListBox.FontSize = 18F;
            this.recipeTouchListBox.Foreground = Color.Black;
            this.recipeTouchListBox.IntervalMapper = new StringIntervalMapperCF { DefaultValue = null };
            this.recipeTouchListBox.IsSeparatorVisible = true;
            this.recipeTouchListBox.ItemHeight = 30;
            this.recipeTouchListBox.Location = new Point(127, 35);
            this.recipeTouchListBox.Name = "recipeTouchListBox";
            this.recipeTouchListBox.ScrollBarWidth = 20;
            this.recipeTouchListBox.SelectedBackground = new Common.Graphics.Logic.BrushCF(Color.FromArgb(15, 136, 255), Color.Empty);
            this.recipeTouchListBox.SelectedForeground = Color.White;
            this.recipeTouchListBox.SeparatorColor = Color.White;
            this.recipeTouchListBox.Size = new Size(262, 151);
            this.recipeTouchListBox.TabIndex = int.MaxValue;
            this.recipeTouchListBox.TouchScrollSensitivity = 8;
            this.Controls.Add(this.recipeTouchListBox);

            // 
            // pictureCF1
            // 
            this.pictureCF1.Transparent = true;
            this.pictureCF1.Height = 108;
            this.pictureCF1.Left = 14;
            this.pictureCF1.Name = "pictureCF1";
            this.pictureCF1.ScreenOwnerName = "RecipeDialogForm";
            this.pictureCF1.SymbolName = "Peldevio.CFApps.RecipeResources.recipe";
            this.pictureCF1.Top = 57;
            this.pictureCF1.Width = 91; 

            //
            // labelHeader
            // 
            this.labelHeader.FontSizePixels = 22;
            this.labelHeader.Foreground = Color.FromArgb(255, 255, 255);
            this.labelHeader.Height = 21;
            this.labelHeader.Left = 119;
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.ScreenOwnerName = "RecipeDialogForm";
            this.labelHeader.Top = 2;
            this.labelHeader.Width = 66; 
						
						// 
						// labelFieldName
						// 
						this.labelFieldName.FontSizePixels = 16;
						this.labelFieldName.Foreground = Color.FromArgb(255, 255, 255);
						this.labelFieldName.Height = 21;
						this.labelFieldName.Left = 8;
						this.labelFieldName.Name = "labelFieldName";
						this.labelFieldName.ScreenOwnerName = "RecipeDialogForm";
						this.labelFieldName.TextHorizontalAlignment = "Right";
						this.labelFieldName.Top = 194;
						this.labelFieldName.Width = 75;


						// 
						// textBoxFieldName
						// 
						this.textBoxFieldName.Background = new Common.Graphics.Logic.BrushCF(Color.FromArgb(255, 255, 255), Color.Empty);
						this.textBoxFieldName.IsNumeric = false;
						this.textBoxFieldName.BorderBrush = new Common.Graphics.Logic.BrushCF(Color.FromArgb(143, 164, 190), Color.Empty);
						this.textBoxFieldName.BorderThickness = new Common.Graphics.Logic.ThicknessCF(1, 1, 1, 1);
						this.textBoxFieldName.FontSizePixels = 11;
						this.textBoxFieldName.Height = 28;
						this.textBoxFieldName.Left = 127;
						this.textBoxFieldName.Name = "textBoxFieldName";
						this.textBoxFieldName.ScreenOwnerName = "RecipeDialogForm";
						this.textBoxFieldName.TextVerticalAlignment = "Center";
						this.textBoxFieldName.Top = 191;
						this.textBoxFieldName.Width = 262; 

            // 
            // RecipeDialogForm
            // 
            this.Background = new Common.Graphics.Logic.BrushCF(Color.FromArgb(0, 114, 188), Color.FromArgb(86, 188, 255), Peldevio.ApplicationFramework.Interfaces.FillDirection.BottomToTop);
            this.BorderStyle = Peldevio.ApplicationFramework.Interfaces.ScreenBorderStyle.Style1;
            this.ClientSize = new Size(400, 270);
            this.ControlBox = false;
            this.DrawingPrimitives.Add(this.buttonCancel);
            this.DrawingPrimitives.Add(this.buttonSign);
            this.DrawingPrimitives.Add(this.pictureCF1);
            this.DrawingPrimitives.Add(this.labelHeader);
            this.DrawingPrimitives.Add(this.labelFieldName);
            this.DrawingPrimitives.Add(this.textBoxFieldName);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.InstanceName = null;
            this.Location = new Point(0, 0);
            this.ModalScreen = true;
            this.Name = "RecipeDialogForm";
            this.PopupScreen = true;
            this.ScreenID = null;
            this.ScreenTitle = "";
            this.StyleName = "WhiteCloud";
            this.WindowState = FormWindowState.Normal;
            ((System.ComponentModel.ISupportInitialize)(this.recipeTouchListBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonCancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonSign)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureCF1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.labelHeader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.labelFieldName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxFieldName)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion Windows friendly 
    }
}
