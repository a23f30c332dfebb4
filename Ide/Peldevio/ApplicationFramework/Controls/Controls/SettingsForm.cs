/*
 * Hosts one child control in a fixed dialog with OK and Cancel buttons. AddControl stores the
 * child, copies any non-empty Text into the caption, sizes the client area to the child plus the
 * button strip, and only then adds the child to the container panel. OK calls Apply on the child
 * when it implements IUserControl, then closes with DialogResult.OK; Cancel closes with
 * DialogResult.Cancel. OnLoad moves the form to the stored start position just before it is shown.
 */
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
	public class SettingsForm : Form
	{
		private Size controlSizeField;

		private Control containedControlField;

		/// <summary>
		/// OnLoad assigns this to Location unconditionally, so after the parameterless constructor
		/// the form is placed at the default (0,0).
		/// </summary>
		private readonly Point startPositionField;

		private IContainer components;

		private System.Windows.Forms.Button okButton;

		private Panel containerPanel;

		private Panel buttonsPanel;

		private System.Windows.Forms.Button cancelButton;

		public bool ShowButtonPanel
		{
			get
			{
				return this.buttonsPanel.Visible;
			}
			set
			{
				this.buttonsPanel.Visible = value;
				if (value)
				{
					this.buttonsPanel.BringToFront();
				}
				else
				{
					this.buttonsPanel.SendToBack();
				}
				base.Update();
			}
		}

		public SettingsForm()
		{
			this.InitializeComponent();
			this.InitializeUIMultiLanguage();
		}

		public SettingsForm(Point startPosition) : this()
		{
			this.startPositionField = startPosition;
		}

		private void InitializeUIMultiLanguage()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(SettingsForm));
			this.okButton.Text = MultiLanguageCFExtension.GetTranslation(componentResourceManager.GetString("okButton.Text", MultiLanguageCFExtension.EnglishCulture));
			MultiLanguageCFExtension.ApplyResourcesOnForm(this);
			this.cancelButton.Text = MultiLanguageCFExtension.GetTranslation(componentResourceManager.GetString("cancelButton.Text", MultiLanguageCFExtension.EnglishCulture));
		}

		protected override void OnLoad(EventArgs e)
		{
			this.Location = this.startPositionField;
			base.OnLoad(e);
		}

		public Control ContainedControl
		{
			get
			{
				return this.containedControlField;
			}
		}

		public Size ControlSize
		{
			get
			{
				return this.controlSizeField;
			}
			set
			{
				this.controlSizeField = value;
				// The button strip's height is added below the child, e.g. a 300x200 child with a
				// 40-pixel strip gives a 300x240 client area.
				this.ClientSize = new Size(this.controlSizeField.Width, this.controlSizeField.Height + this.buttonsPanel.Height);
			}
		}

        protected Size Size
        {
            get => base.Size;
            set => base.Size = value;
        }

		public void AddControl(Control containedControl)
		{
			this.containedControlField = containedControl;
			this.SuspendLayout();
			// An empty child Text leaves the caption that the resources already set.
			bool isTextEmpty = string.IsNullOrEmpty(containedControl.Text);
			if (!isTextEmpty)
			{
				this.Text = containedControl.Text;
			}
			this.ControlSize = containedControl.Size;
			this.ResumeLayout();
			MultiLanguageCFExtension.ApplyResourcesOnForm(this);
			this.containerPanel.Controls.Add(containedControl);
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// A child that does not implement IUserControl still closes the dialog with OK, with
			// no apply step.
			IUserControl userControl = this.containedControlField as IUserControl;
			if (userControl != null)
			{
				userControl.Apply();
			}
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(SettingsForm));
			this.okButton = new System.Windows.Forms.Button();
			this.containerPanel = new Panel();
			this.buttonsPanel = new Panel();
			this.cancelButton = new System.Windows.Forms.Button();
			this.buttonsPanel.SuspendLayout();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this.okButton, "okButton");
			this.okButton.Name = "okButton";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new EventHandler(this.okButton_Click);
			componentResourceManager.ApplyResources(this.containerPanel, "containerPanel");
			this.containerPanel.Name = "containerPanel";
			this.buttonsPanel.Controls.Add(this.okButton);
			this.buttonsPanel.Controls.Add(this.cancelButton);
			componentResourceManager.ApplyResources(this.buttonsPanel, "buttonsPanel");
			this.buttonsPanel.Name = "buttonsPanel";
			componentResourceManager.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
			componentResourceManager.ApplyResources(this, "$this");
			base.Controls.Add(this.containerPanel);
			base.Controls.Add(this.buttonsPanel);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingsForm";
			this.ShowInTaskbar = false;
			this.TopMost = true;
			this.buttonsPanel.ResumeLayout(false);
			base.ResumeLayout(false);
		}
	}
}
