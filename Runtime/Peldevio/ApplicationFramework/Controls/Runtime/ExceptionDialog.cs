/*
 * Shows an exception's message in a modal dialog that closes itself after a countdown. The
 * interface entry point returns Cancel without showing anything when settings mark the system
 * headless. Otherwise the protected ShowDialog sets up the buttons based on whether the log file
 * exists and on the platform, starts a one-second timer, and blocks until the dialog closes. Each
 * tick lowers the countdown and rewrites the OK button caption. At zero the dialog closes with
 * that button's result. Button clicks return No or Yes directly.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using log4net;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Settings;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Controls.Runtime
{
    /// <summary>
    /// ExceptionDialog
    /// </summary>
    [PlatformFactoryUsage(TargetPlatform.Desktop)]
    [PlatformFactoryUsage(TargetPlatform.CF)]
    [PlatformFactory(typeof(ExceptionDialog), typeof(IExceptionDialog))]
    public class ExceptionDialog : FormBase, IExceptionDialog
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ExceptionDialog));

        /// <summary>
        /// Seconds left before the dialog closes by itself. It is loaded from
        /// ProjectUISettingsCF.MessageBoxDelay before showing and lowered once per timer tick.
        /// </summary>
        private int secondsTillClose;

        private IContainer components;
        private Timer timer;
        private Panel buttonPanel;
        private Panel iconPanel;
        private Panel messagePanel;
        private Button okButton;
        private Button cancelButton;
        private PictureBox iconPictureBox;
        private Label exceptionMessageLabel;
        private Label messageLabel;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExceptionDialog"/> class.
        /// </summary>
        public ExceptionDialog()
        {
            this.InitializeComponent();
            this.CenterOnScreen();
        }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <param name="exception">The <see cref="Exception"/>.</param>
        /// <param name="logFilePath">The log file path.</param>
        /// <returns>Dialog result.</returns>
        protected virtual DialogResult ShowDialog(Exception exception, string logFilePath)
        {
            this.DialogResult = DialogResult.No;

            // A missing log file, or Windows CE, leaves a single button relabelled with the
            // translated OK text. Otherwise the message asks about opening the log and both
            // buttons stay.
            if (!File.Exists(logFilePath) || Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                this.buttonPanel.Controls.Remove(this.cancelButton);
                this.okButton.Text = TextsCF.OkText.GetTranslation();
            }
            else
            {
                this.messageLabel.Text = TextsCF.DoYouWantToOpenTheLogFile.GetTranslation();
            }

            // The Tag keeps the caption without a countdown suffix, so each tick appends only the
            // current number instead of piling up suffixes.
            this.okButton.Tag = this.okButton.Text;
            this.exceptionMessageLabel.Text = exception.Message;
            // Fractional seconds are truncated, so 10.7 becomes 10. A delay below one second still
            // closes only on the first tick, about one second after showing.
            this.secondsTillClose = (int)ProjectUISettingsCF.MessageBoxDelay.TotalSeconds;
            // Called directly so the buttons are re-centered after the cancel button may have been
            // removed.
            this.ExceptionDialog_Resize(this, EventArgs.Empty);
            // The timer runs only while the modal call is active and is stopped once it returns.
            this.timer.Enabled = true;

            var result = this.ShowDialog();

            this.timer.Enabled = false;
            return result;
        }

        /// <summary>
        /// Adjusts button location.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/>.</param>
        private void ExceptionDialog_Resize(object sender, EventArgs e)
        {
            // Center buttons orizontally
            var buttons = this.buttonPanel.Controls.OfType<Button>().OrderBy(c => c.Left).ToList();

            // Uses the form's client width with a 10-pixel gap. With a width of 300 and two
            // 75-pixel buttons, ww is 160 and left is 70, placing the buttons at 70 and 155. A
            // single button starts at 112.
            var w = this.ClientSize.Width;
            var ww = buttons.Sum(c => c.Width) + (10 * (buttons.Count - 1));
            var left = (w - ww) / 2;

            foreach (var button in buttons)
            {
                button.Left = left;
                left += button.Width + 10; // 10 space between buttons
            }
        }

        /// <summary>
        /// Times the tick.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/>.</param>
        private void Timer_Tick(object sender, EventArgs e)
        {
            // Starting from 5, the first tick shows "caption (4)" and the fifth tick reaches 0 and
            // closes.
            this.secondsTillClose--;

            var tag = (string)this.okButton.Tag;
            this.okButton.Text = string.Format("{0} ({1})", tag, this.secondsTillClose);

            // DialogResult was not set -> close with default
            if (this.secondsTillClose <= 0)
            {
                // Uses the OK button's configured result, which InitializeComponent sets to No.
                this.DialogResult = this.okButton.DialogResult;
                this.Close();
            }
        }

        /// <summary>
        /// Handles the Click event of the button1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Button1_Click(object sender, EventArgs e)
        {
            // Handler wired to okButton; the dialog returns No.
            this.DialogResult = DialogResult.No;
            this.Close();
        }

        /// <summary>
        /// Handles the Click event of the button2 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Button2_Click(object sender, EventArgs e)
        {
            // Handler wired to cancelButton; the dialog returns Yes.
            this.DialogResult = DialogResult.Yes;
            this.Close();
        }

        #region IExceptionDialog Members

        DialogResult IExceptionDialog.ShowDialog(Exception ex, string logFilePath)
        {
            // The null-conditional chain treats a missing instance or missing settings as not
            // headless, so the dialog is shown. Headless mode logs a warning and returns Cancel, a
            // value neither button produces.
            if (((ISettings)GlobalsBase.Instance)?.SystemSettings?.IsHeadless == true)
            {
                log.Warn("Exception: ");
                return DialogResult.Cancel;
            }
            else
            {
                return this.ShowDialog(ex, logFilePath);
            }
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout, sizes and texts come from the form's resources through ApplyResources. The timer
        /// is wired with a 1000 ms interval, and the button panel's Resize event re-centers the
        /// buttons.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ExceptionDialog));
            this.timer = new Timer();
            this.buttonPanel = new Panel();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.iconPanel = new Panel();
            this.iconPictureBox = new PictureBox();
            this.messagePanel = new Panel();
            this.messageLabel = new Label();
            this.exceptionMessageLabel = new Label();
            this.buttonPanel.SuspendLayout();
            this.iconPanel.SuspendLayout();
            this.messagePanel.SuspendLayout();
            this.SuspendLayout();
            //
            // timer
            //
            this.timer.Interval = 1000;
            this.timer.Tick += new EventHandler(this.Timer_Tick);
            //
            // buttonPanel
            //
            this.buttonPanel.Controls.Add(this.okButton);
            this.buttonPanel.Controls.Add(this.cancelButton);
            resources.ApplyResources(this.buttonPanel, "buttonPanel");
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Resize += new EventHandler(this.ExceptionDialog_Resize);
            //
            // okButton
            //
            this.okButton.DialogResult = DialogResult.No;
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.Click += new EventHandler(this.Button1_Click);
            //
            // cancelButton
            //
            this.cancelButton.DialogResult = DialogResult.Yes;
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Click += new EventHandler(this.Button2_Click);
            //
            // iconPanel
            //
            this.iconPanel.BackColor = SystemColors.Window;
            this.iconPanel.Controls.Add(this.iconPictureBox);
            resources.ApplyResources(this.iconPanel, "iconPanel");
            this.iconPanel.Name = "iconPanel";
            //
            // iconPictureBox
            //
            resources.ApplyResources(this.iconPictureBox, "iconPictureBox");
            this.iconPictureBox.Name = "iconPictureBox";
            //
            // messagePanel
            //
            this.messagePanel.BackColor = SystemColors.Window;
            this.messagePanel.Controls.Add(this.messageLabel);
            this.messagePanel.Controls.Add(this.exceptionMessageLabel);
            resources.ApplyResources(this.messagePanel, "messagePanel");
            this.messagePanel.Name = "messagePanel";
            //
            // messageLabel
            //
            resources.ApplyResources(this.messageLabel, "messageLabel");
            this.messageLabel.Name = "messageLabel";
            //
            // exceptionMessageLabel
            //
            resources.ApplyResources(this.exceptionMessageLabel, "exceptionMessageLabel");
            this.exceptionMessageLabel.Name = "exceptionMessageLabel";
            //
            // ExceptionDialog
            //
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.messagePanel);
            this.Controls.Add(this.iconPanel);
            this.Controls.Add(this.buttonPanel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExceptionDialog";
            this.buttonPanel.ResumeLayout(false);
            this.iconPanel.ResumeLayout(false);
            this.messagePanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
