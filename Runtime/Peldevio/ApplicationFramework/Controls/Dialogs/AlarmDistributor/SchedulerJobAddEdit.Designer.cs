namespace Peldevio.ApplicationFramework.Controls.Dialogs.AlarmDistributor
{
	partial class SchedulerJobAddEdit
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SchedulerJobAddEdit));
			this._cancelButton = new System.Windows.Forms.Button();
			this._panel = new System.Windows.Forms.Panel();
			this._schedulerJobAtTimePicker = new System.Windows.Forms.DateTimePicker();
			this._schedulerJobAtDateTimePicker = new System.Windows.Forms.DateTimePicker();
			this._schedulerJobDayComboBox = new System.Windows.Forms.ComboBox();
			this._schedulerJobPeriodsListCB = new System.Windows.Forms.ComboBox();
			this._label1 = new System.Windows.Forms.Label();
			this._label2 = new System.Windows.Forms.Label();
			this._label3 = new System.Windows.Forms.Label();
			this._label4 = new System.Windows.Forms.Label();
			this._label5 = new System.Windows.Forms.Label();
			this._schedulerJobNameTxt = new System.Windows.Forms.TextBox();
			this._okButton = new System.Windows.Forms.Button();
			this._panel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _cancelButton
			// 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
			// 
			// _panel
			// 
			resources.ApplyResources(this._panel, "_panel");
			this._panel.Controls.Add(this._schedulerJobAtTimePicker);
			this._panel.Controls.Add(this._schedulerJobAtDateTimePicker);
			this._panel.Controls.Add(this._schedulerJobDayComboBox);
			this._panel.Controls.Add(this._schedulerJobPeriodsListCB);
			this._panel.Controls.Add(this._label1);
			this._panel.Controls.Add(this._label2);
			this._panel.Controls.Add(this._label3);
			this._panel.Controls.Add(this._label4);
			this._panel.Controls.Add(this._label5);
			this._panel.Controls.Add(this._schedulerJobNameTxt);
			this._panel.Name = "_panel";
			// 
			// _schedulerJobAtTimePicker
			// 
			this._schedulerJobAtTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
			resources.ApplyResources(this._schedulerJobAtTimePicker, "_schedulerJobAtTimePicker");
			this._schedulerJobAtTimePicker.Name = "_schedulerJobAtTimePicker";
			this._schedulerJobAtTimePicker.ShowUpDown = true;
			// 
			// _schedulerJobAtDateTimePicker
			// 
			this._schedulerJobAtDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
			resources.ApplyResources(this._schedulerJobAtDateTimePicker, "_schedulerJobAtDateTimePicker");
			this._schedulerJobAtDateTimePicker.Name = "_schedulerJobAtDateTimePicker";
			this._schedulerJobAtDateTimePicker.ShowUpDown = true;
			// 
			// _schedulerJobDayComboBox
			// 
			resources.ApplyResources(this._schedulerJobDayComboBox, "_schedulerJobDayComboBox");
			this._schedulerJobDayComboBox.Name = "_schedulerJobDayComboBox";
			// 
			// _schedulerJobPeriodsListCB
			// 
			resources.ApplyResources(this._schedulerJobPeriodsListCB, "_schedulerJobPeriodsListCB");
			this._schedulerJobPeriodsListCB.Name = "_schedulerJobPeriodsListCB";
			this._schedulerJobPeriodsListCB.SelectedValueChanged += new System.EventHandler(this._schedulerPeriodChanged);
			// 
			// _label1
			// 
			resources.ApplyResources(this._label1, "_label1");
			this._label1.Name = "_label1";
			// 
			// _label2
			// 
			resources.ApplyResources(this._label2, "_label2");
			this._label2.Name = "_label2";
			// 
			// _label3
			// 
			resources.ApplyResources(this._label3, "_label3");
			this._label3.Name = "_label3";
			// 
			// _label4
			// 
			resources.ApplyResources(this._label4, "_label4");
			this._label4.Name = "_label4";
			// 
			// _label5
			// 
			resources.ApplyResources(this._label5, "_label5");
			this._label5.Name = "_label5";
			// 
			// _schedulerJobNameTxt
			// 
			resources.ApplyResources(this._schedulerJobNameTxt, "_schedulerJobNameTxt");
			this._schedulerJobNameTxt.Name = "_schedulerJobNameTxt";
			this._schedulerJobNameTxt.ReadOnly = true;
			// 
			// _okButton
			// 
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.Name = "_okButton";
			this._okButton.Click += new System.EventHandler(this._okButton_Click);
			// 
			// SchedulerJobAddEdit
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._panel);
			this.Controls.Add(this._cancelButton);
			this.Name = "SchedulerJobAddEdit";
			this.TopMost = true;
			this._panel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.Panel _panel;
		private System.Windows.Forms.Label _label1;
		private System.Windows.Forms.Label _label2;
		private System.Windows.Forms.Label _label3;
		private System.Windows.Forms.Label _label4;
		private System.Windows.Forms.Label _label5;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.ComboBox _schedulerJobPeriodsListCB;
		private System.Windows.Forms.ComboBox _schedulerJobDayComboBox;
		private System.Windows.Forms.TextBox _schedulerJobNameTxt;
		private System.Windows.Forms.DateTimePicker _schedulerJobAtDateTimePicker;
		private System.Windows.Forms.DateTimePicker _schedulerJobAtTimePicker;
	}
}
