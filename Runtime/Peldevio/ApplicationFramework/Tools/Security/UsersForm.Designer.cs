#region using

using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Symbol;
using Peldevio.ApplicationFramework.Controls.TouchListBox;
using Peldevio.ApplicationFramework.Interfaces;

#endregion

namespace Peldevio.ApplicationFramework.Tools.Security
{
    partial class UsersForm
    {
        #region Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        protected override void OnInitializeComponent()
        {
            var stringIntervalMapperCF = new StringIntervalMapperCF();
            var symbolIntervalMapperClickEnter = new SymbolIntervalMapper();
            var symbolIntervalMapperCreate = new SymbolIntervalMapper();
            var symbolIntervalMapperEdit = new SymbolIntervalMapper();
            var symbolIntervalMapperExit = new SymbolIntervalMapper();
            var symbolIntervalMapperLock = new SymbolIntervalMapper();
            var symbolIntervalMapperUnlock = new SymbolIntervalMapper();

            components = new System.ComponentModel.Container();

            m_usersTouchListBoxHostCF = new TouchListBoxHostCF();
            m_selectedUserPictureCF = new PictureCF();
            m_exitButton = new Button();

            m_createButton = new Button();

            m_editButton = new Button();

            m_removeButton = new Button();

            m_lockButton = new Button();
            m_unlockButton = new Button();

            m_head = new Label();
            ((System.ComponentModel.ISupportInitialize)(m_usersTouchListBoxHostCF)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_exitButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_createButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_editButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_removeButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_unlockButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_lockButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_selectedUserPictureCF)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_head)).BeginInit();
            this.SuspendLayout();
            // 
            // m_usersTouchListBoxHostCF
            // 
            this.m_usersTouchListBoxHostCF.AlternateBackground = new BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(161)))), ((int)(((byte)(161))))), System.Drawing.Color.FromArgb(((int)(((byte)(107)))), ((int)(((byte)(107)))), ((int)(((byte)(107))))), FillDirection.Vertical);
            this.m_usersTouchListBoxHostCF.AlternateForeground = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.m_usersTouchListBoxHostCF.Background = new BrushCF(System.Drawing.Color.White, System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236))))), FillDirection.Vertical);
            this.m_usersTouchListBoxHostCF.BorderColor = System.Drawing.Color.White;
            this.m_usersTouchListBoxHostCF.BorderThickness = 1;
            this.m_usersTouchListBoxHostCF.FontName = "Microsoft Sans Serif";
            this.m_usersTouchListBoxHostCF.FontSize = 18;
            this.m_usersTouchListBoxHostCF.Foreground = System.Drawing.Color.Black;
            stringIntervalMapperCF.DefaultValue = null;
            this.m_usersTouchListBoxHostCF.IntervalMapper = stringIntervalMapperCF;
            this.m_usersTouchListBoxHostCF.IsSeparatorVisible = true;
            this.m_usersTouchListBoxHostCF.ItemHeight = 30;
            this.m_usersTouchListBoxHostCF.Location = new System.Drawing.Point(128, 33);
            this.m_usersTouchListBoxHostCF.Name = "userListBox";
            this.m_usersTouchListBoxHostCF.ScrollBarWidth = 20;
            this.m_usersTouchListBoxHostCF.SelectedBackground = new BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(136)))), ((int)(((byte)(255))))), System.Drawing.Color.Empty, FillDirection.None);
            this.m_usersTouchListBoxHostCF.SelectedForeground = System.Drawing.Color.White;
            this.m_usersTouchListBoxHostCF.SeparatorColor = System.Drawing.Color.White;
            this.m_usersTouchListBoxHostCF.Size = new System.Drawing.Size(285, 116);
            this.m_usersTouchListBoxHostCF.TabIndex = int.MaxValue;
            this.m_usersTouchListBoxHostCF.TouchScrollSensitivity = 8;

            this.Controls.Add(this.m_usersTouchListBoxHostCF);

            // 
            // m_exitButton
            // 
            this.m_exitButton.Background = new BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127))))), System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), FillDirection.Vertical);
            this.m_exitButton.BorderBrush = new BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), System.Drawing.Color.Empty, FillDirection.None);
            this.m_exitButton.BorderThickness = new ThicknessCF(1D, 1D, 1D, 1D);
            this.m_exitButton.FontSizePixels = 12;
            this.m_exitButton.Foreground = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.m_exitButton.Height = 40;
            this.m_exitButton.IndicatorMargin = null;
            this.m_exitButton.Left = 287;
            this.m_exitButton.Name = "exitButton";
            this.m_exitButton.ScreenOwnerName = "UsersForm";
            this.m_exitButton.SymbolIntervalMapper = symbolIntervalMapperExit;
            this.m_exitButton.TextHeight = 14;
            this.m_exitButton.TextValue = 0;
            this.m_exitButton.TextWidth = 91;
            this.m_exitButton.Top = 200;
            this.m_exitButton.Value = 0;
            this.m_exitButton.Width = 133;

            // 
            // m_createButton
            // 
            this.m_createButton.Background = new BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127))))), System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), FillDirection.Vertical);
            this.m_createButton.BorderBrush = new BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), System.Drawing.Color.Empty, FillDirection.None);
            this.m_createButton.BorderThickness = new ThicknessCF(1D, 1D, 1D, 1D);
            this.m_createButton.FontSizePixels = 12;
            this.m_createButton.Foreground = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.m_createButton.Height = 40;
            this.m_createButton.IndicatorMargin = null;
            this.m_createButton.Left = 11;
            this.m_createButton.Name = "m_createButton";
            this.m_createButton.ScreenOwnerName = "UsersForm";
            this.m_createButton.SymbolIntervalMapper = symbolIntervalMapperCreate;
            this.m_createButton.TextHeight = 14;
            this.m_createButton.TextValue = 0;
            this.m_createButton.TextWidth = 91;
            this.m_createButton.Top = 155;
            this.m_createButton.Value = 0;
            this.m_createButton.Width = 133;

            // 
            // m_editButton
            // 
            this.m_editButton.Background = new BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127))))), System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), FillDirection.Vertical);
            this.m_editButton.BorderBrush = new BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), System.Drawing.Color.Empty, FillDirection.None);
            this.m_editButton.BorderThickness = new ThicknessCF(1D, 1D, 1D, 1D);
            this.m_editButton.FontSizePixels = 12;
            this.m_editButton.Foreground = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.m_editButton.Height = 40;
            this.m_editButton.IndicatorMargin = null;
            this.m_editButton.Left = 149;
            this.m_editButton.Name = "m_editButton";
            this.m_editButton.ScreenOwnerName = "UsersForm";
            this.m_editButton.SymbolIntervalMapper = symbolIntervalMapperEdit;
            this.m_editButton.TextHeight = 14;
            this.m_editButton.TextValue = 0;
            this.m_editButton.TextWidth = 91;
            this.m_editButton.Top = 155;
            this.m_editButton.Value = 0;
            this.m_editButton.Width = 133;

            // 
            // m_removeButton
            // 
            this.m_removeButton.Background = new BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127))))), System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), FillDirection.Vertical);
            this.m_removeButton.BorderBrush = new BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), System.Drawing.Color.Empty, FillDirection.None);
            this.m_removeButton.BorderThickness = new ThicknessCF(1D, 1D, 1D, 1D);
            this.m_removeButton.FontSizePixels = 12;
            this.m_removeButton.Foreground = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.m_removeButton.Height = 40;
            this.m_removeButton.IndicatorMargin = null;
            this.m_removeButton.Left = 287;
            this.m_removeButton.Name = "m_removeButton";
            this.m_removeButton.ScreenOwnerName = "UsersForm";
            this.m_removeButton.SymbolIntervalMapper = symbolIntervalMapperClickEnter;
            this.m_removeButton.TextHeight = 14;
            this.m_removeButton.TextValue = 0;
            this.m_removeButton.TextWidth = 91;
            this.m_removeButton.Top = 155;
            this.m_removeButton.Value = 0;
            this.m_removeButton.Width = 133;

            // 
            // m_lockButton
            // 
            this.m_lockButton = new Button();
            this.m_lockButton.Background = new BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127))))), System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), FillDirection.Vertical);
            this.m_lockButton.BorderBrush = new BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), System.Drawing.Color.Empty, FillDirection.None);
            this.m_lockButton.BorderThickness = new ThicknessCF(1D, 1D, 1D, 1D);
            this.m_lockButton.FontSizePixels = 12;
            this.m_lockButton.Foreground = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.m_lockButton.Height = 40;
            this.m_lockButton.IndicatorMargin = null;
            this.m_lockButton.Left = 11;
            this.m_lockButton.Name = "m_lockButton";
            this.m_lockButton.ScreenOwnerName = "UsersForm";
            this.m_lockButton.SymbolIntervalMapper = symbolIntervalMapperLock;
            this.m_lockButton.TextHeight = 14;
            this.m_lockButton.TextValue = 0;
            this.m_lockButton.TextWidth = 91;
            this.m_lockButton.Top = 200;
            this.m_lockButton.Value = 0;
            this.m_lockButton.Width = 133;

            // 
            // m_unlockButton
            // 
            this.m_unlockButton = new Button();
            this.m_unlockButton.Background = new BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127))))), System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), FillDirection.Vertical);
            this.m_unlockButton.BorderBrush = new BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), System.Drawing.Color.Empty, FillDirection.None);
            this.m_unlockButton.BorderThickness = new ThicknessCF(1D, 1D, 1D, 1D);
            this.m_unlockButton.FontSizePixels = 12;
            this.m_unlockButton.Foreground = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.m_unlockButton.Height = 40;
            this.m_unlockButton.IndicatorMargin = null;
            this.m_unlockButton.Left = 149;
            this.m_unlockButton.Name = "m_unlockButton";
            this.m_unlockButton.ScreenOwnerName = "UsersForm";
            this.m_unlockButton.SymbolIntervalMapper = symbolIntervalMapperUnlock;
            this.m_unlockButton.TextHeight = 14;
            this.m_unlockButton.TextValue = 0;
            this.m_unlockButton.TextWidth = 91;
            this.m_unlockButton.Top = 200;
            this.m_unlockButton.Value = 0;
            this.m_unlockButton.Width = 133;

            // 
            // m_selectedUserPictureCF
            // 
            this.m_selectedUserPictureCF.Height = 106;
            this.m_selectedUserPictureCF.Left = 8;
            this.m_selectedUserPictureCF.Name = "m_selectedUserPictureCF";
            this.m_selectedUserPictureCF.ScreenOwnerName = "UsersForm";
            this.m_selectedUserPictureCF.SymbolName = "Default_User_picture";
            this.m_selectedUserPictureCF.Top = 60;
            this.m_selectedUserPictureCF.Transparent = true;
            this.m_selectedUserPictureCF.Width = 104;

            // 
            // m_head
            // 
            this.m_head.FontSizePixels = 20;
            this.m_head.Foreground = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.m_head.Height = 21;
            this.m_head.Left = 122;
            this.m_head.Name = "m_yesLabel";
            this.m_head.ScreenOwnerName = "UsersForm";
            this.m_head.Top = 2;
            this.m_head.Width = 34;

            // 
            // UsersForm
            // 
            this.Background = new BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(114)))), ((int)(((byte)(188))))), System.Drawing.Color.FromArgb(((int)(((byte)(86)))), ((int)(((byte)(188)))), ((int)(((byte)(255))))), FillDirection.VerticalCenter);
            this.BorderStyle = ScreenBorderStyle.Thin;
            this.ClientSize = new System.Drawing.Size(425, 250);
            this.ControlBox = false;
            this.DrawingPrimitives.Add(this.m_exitButton);
            this.DrawingPrimitives.Add(this.m_removeButton);
            this.DrawingPrimitives.Add(this.m_selectedUserPictureCF);
            this.DrawingPrimitives.Add(this.m_head);
            this.DrawingPrimitives.Add(this.m_editButton);
            this.DrawingPrimitives.Add(this.m_createButton);
            this.DrawingPrimitives.Add(this.m_lockButton);
            this.DrawingPrimitives.Add(this.m_unlockButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.InstanceName = null;
            this.Location = new System.Drawing.Point(0, 0);
            this.ModalScreen = true;
            this.Name = "UsersForm";
            this.PopupScreen = true;
            this.ScreenID = null;
            this.ScreenTitle = "";
            this.StyleName = "Default";
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            ((System.ComponentModel.ISupportInitialize)(m_usersTouchListBoxHostCF)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_exitButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_createButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_editButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_removeButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_lockButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_unlockButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_selectedUserPictureCF)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_head)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private TouchListBoxHostCF m_usersTouchListBoxHostCF;
        private PictureCF m_selectedUserPictureCF;
        private Label m_head;
        private Button m_exitButton;
        private Button m_createButton;
        private Button m_editButton;
        private Button m_removeButton;
        private Button m_lockButton;
        private Button m_unlockButton;
    }
}
