/*
 * A WinForms dialog that shows a terminal change log in an ImportLogControl, with its label and
 * buttons exposed so callers can set text or adjust them. Saving asks for a file path, starting in
 * the current project folder, writes the form title followed by the log lines, and then closes the
 * form. OK just closes it.
 */
using System.Windows.Forms;

using System;

using Core.Api.Service;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Common.Constants;

namespace Peldevio.ApplicationFramework.Tools.Terminal.TerminalChange
{
    public class TerminalChangeLogForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// File name first offered in the save dialog; derived forms can set another.
        /// </summary>
        protected string LogFileName = "log";

        public TerminalChangeLogForm()
        {
            InitializeComponent();
        }

        public System.Windows.Forms.Label TextLabel
        {
            get { return textLabel; }
            set { textLabel = value; }
        }

        public ImportLogControl ImportLogControl => importLog;

        /// <summary>
        /// Null when the target service is not available, so the dialog then opens in its own
        /// default folder.
        /// </summary>
        private static string ProjectPath =>
            ServiceContainerCF.GetServiceSafe<Core.Api.ProjectTarget.ITargetService>()?.CurrentTargetInfo.ProjectPath;

        private void saveToFileButton_Click(object sender, EventArgs e)
        {
            var saveFileDialog = new SaveFileDialog();

            saveFileDialog.Title = TextsIde.SaveLogFile;
            saveFileDialog.FileName = LogFileName;
            saveFileDialog.InitialDirectory = ProjectPath;
            saveFileDialog.Filter = FileDialogFilters.AllFiles.Value;

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // write log into file
                var newList = new string[importLog.LogList.Count + 4];
                // The array is four slots longer than the log, and entries are copied from index
                // 4. For example, 3 entries give a 7-element array with entries at 4 to 6.
                importLog.LogList.CopyTo(newList, 4);

                // Slot 0 holds the form title. Slots 1 to 3 are empty or null, and WriteAllLines
                // writes null as an empty line, so the file starts with the title and three blank
                // lines.
                newList[0] = Text;
                newList[1] = string.Empty;

                // An existing file at the chosen path is replaced.
                System.IO.File.WriteAllLines(saveFileDialog.FileName, newList);
                // The form closes only after a save; cancelling the dialog keeps it open.
                Close();
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        public System.Windows.Forms.Button SaveToFileButton => saveToFileButton;
        public System.Windows.Forms.Button OKButton => okButton;

        protected override void Dispose(bool disposing)
        {
            // Child components are released only on an explicit dispose, not from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TerminalChangeLogForm));
            importLog = new ImportLogControl();
            textLabel = new System.Windows.Forms.Label();
            saveToFileButton = new System.Windows.Forms.Button();
            okButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // importLog
            // 
            resources.ApplyResources((object)importLog, "importLog");
            importLog.Name = "importLog";
            // 
            // textLabel
            // 
            resources.ApplyResources((object)textLabel, "textLabel");
            textLabel.Name = "textLabel";
            // 
            // saveToFileButton
            //
            resources.ApplyResources((object)saveToFileButton, "saveToFileButton");
            saveToFileButton.Name = "saveToFileButton";
            saveToFileButton.Text = TextsIde.SaveLogToFile;
            saveToFileButton.UseVisualStyleBackColor = true;
            saveToFileButton.Click += new System.EventHandler(saveToFileButton_Click);

            // 
            // okButton
            // 
            resources.ApplyResources((object)okButton, "okButton");
            okButton.Name = "okButton";
            okButton.Text = TextsIde.OK;
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += new System.EventHandler(okButton_Click);



            // 
            // TerminalChangeLogForm
            //
            resources.ApplyResources((object)this, "$this");
            this.Name = "TerminalChangeLogForm";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            this.Controls.Add(okButton);
            this.Controls.Add(importLog);
            this.Controls.Add(saveToFileButton);
            this.Controls.Add(textLabel);

            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion

        private System.Windows.Forms.Label textLabel;
        private System.Windows.Forms.Button saveToFileButton;
        private System.Windows.Forms.Button okButton;
        private System.ComponentModel.IContainer components;

        private ImportLogControl importLog;


    }
}
