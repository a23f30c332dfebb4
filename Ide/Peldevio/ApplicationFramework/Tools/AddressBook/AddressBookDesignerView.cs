/*
 * Shows the address book's contacts in a grid inside the designer view and connects the CSV import
 * and export buttons to the root designer. When the view initializes, it takes the designer host's
 * root component; if that is an AddressBook, it copies the site name onto it and binds the
 * contacts list to the grid through the shared binding source. New grid rows come from the root
 * designer's CreateContact through the AddingNew handler. Import and export show a file dialog and
 * pass the chosen path to the root designer.
 */
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.BandedGrid;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Controls.Grid;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.AddressBook
{
	/// <summary>
	/// This is the designer view for the AddressBook component.
	/// </summary>
	public partial class AddressBookDesignerView : CaptionDesignerViewBase
	{
		/// <summary>
		/// Set in InitializeView; null when the host's root component is not an AddressBook, and
		/// then no binding happens.
		/// </summary>
		private AddressBook gui;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="AddressBookDesignerView"/> class.
		/// </summary>
		public AddressBookDesignerView()
		{
			this.InitializeComponent();
		}

		#endregion Constructors

		#region Protected Methods

		/// <summary>
		/// This method initializes the view before it displays to the screen.
		/// </summary>
		protected override void InitializeView()
		{
			base.InitializeView();

			this.gui = this.DesignerHost.RootComponent as AddressBook;

			if(gui == null)
			{
				return;
			}

			this.gui.Name = this.DesignerHost.RootComponent.Site.Name;

			this.peldevioDesignerViewControl1.InitializeDataGridView(this.RootAddressBookDesigner as IDesignerBase);
			this.peldevioGridControl1.DataSource = this.DesignerBindingSource;
			DesignerBindingSource.DataSource = gui.Contacts;
			// The handler is attached before AllowNew is switched on, so the first new row already
			// goes through CreateContact.
			DesignerBindingSource.AddingNew += DesignerBindingSource_AddingNew;
			DesignerBindingSource.AllowNew = true;
		}

		#endregion Protected Methods

		#region Public Properties

		/// <summary>
		/// Gets the context menu strip used in this control.
		/// </summary>
		public override ContextMenuStrip ContextMenuStrip => this.peldevioDesignerViewControl1.ContextMenuStrip;

		#endregion Public Properties

		#region Private Properties

		/// <summary>
		/// Gets the root designer.
		/// </summary>
		private AddressBookRootDesigner RootAddressBookDesigner => this.RootDesigner as AddressBookRootDesigner;

		#endregion Private Properties

		#region Private Methods

		private void DesignerBindingSource_AddingNew(object sender, AddingNewEventArgs e)
		{
			// Without an AddressBookRootDesigner, NewObject is left unset.
			if(this.RootAddressBookDesigner == null)
			{
				return;
			}

			e.NewObject = this.RootAddressBookDesigner.CreateContact();
		}

		private void peldevioDesignerViewControl1_ExportButtonClick(object sender, EventArgs e)
		{
			SaveFileDialog sfd = new SaveFileDialog();
			sfd.FileName = "AddressBook.csv";
			sfd.Filter = FileDialogFilters.CSVFiles.Value;

			if(sfd.ShowDialog() != DialogResult.OK)
			{
				return;
			}

			string fileName = sfd.FileName;
			// ChangeExtension forces a .csv extension whatever was typed, e.g. "contacts.txt"
			// becomes "contacts.csv".
			this.RootAddressBookDesigner.ExportToCsv(Path.ChangeExtension(fileName, ".csv"));
		}

		private void peldevioDesignerViewControl1_ImportButtonClick(object sender, EventArgs e)
		{
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Filter = FileDialogFilters.CSVFiles.Value;

			if(ofd.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			string fileName = ofd.FileName;

			// The dialog is shown before this check, so without a root designer the chosen file is
			// ignored.
			if(this.RootAddressBookDesigner == null)
			{
				return;
			}
			this.RootAddressBookDesigner.ImportFromCsv(fileName);

		}

		#endregion Private Methods
	}
}
