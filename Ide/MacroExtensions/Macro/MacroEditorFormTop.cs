/*
 * A fixed-size standalone window that runs the external macro app for a document, launching it on
 * the first paint.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace MacroExtensions.Macro
{
	public class MacroEditorFormTop : Form
	{
		private readonly HostBase macroHandler;
		private bool firstPaintCalled;
		private IContainer components;

		#region Constructor
		public MacroEditorFormTop()
            : this(string.Empty)
		{

		}

		public MacroEditorFormTop(string i6fFileName)
		{
			this.InitializeComponent();
			// Set after InitializeComponent, so these values replace its 284x262 client size.
			this.Width = 270;
			this.Height = 520;
			this.StartPosition = FormStartPosition.WindowsDefaultLocation;
			// The path is used as given; an empty one starts the app without a document.
			this.macroHandler = new ExternalAppHost(this, i6fFileName);
		}
		#endregion

		#region protected Method
		private void makeMacroEditor_Paint(object sender, PaintEventArgs e)
		{
			// The flag limits each form to a single launch; later paints do nothing.
			if (this.firstPaintCalled == false)
			{
				this.macroHandler.Embed();

				this.firstPaintCalled = true;
			}
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(284, 262);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Margin = new System.Windows.Forms.Padding(1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = StringTable.GetString(28688);
			this.Text = StringTable.GetString(28717);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.makeMacroEditor_Paint);
			this.ResumeLayout(false);
		}
	}
}
