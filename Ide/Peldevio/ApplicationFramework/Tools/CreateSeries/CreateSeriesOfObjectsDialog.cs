namespace Peldevio.ApplicationFramework.Tools.CreateSeries
{
   using System.Windows;
   using System.Windows.Forms.Integration;
   using System.Windows.Interop;

   using Peldevio.ApplicationFramework.Common.Commands;
   using Peldevio.ApplicationFramework.Common.Dialogs;
   using Peldevio.ApplicationFramework.Interfaces;

   /// <summary>
   /// The dialog for creating a series of objects
   /// </summary>
   public partial class CreateSeriesOfObjectsDialog : DialogWindow
   {
      /// <summary>
      /// The CreateSeries service.
      /// </summary>
      private readonly ICreateSeriesService m_createSeriesService;

      /// <summary>
      /// Initializes a new instance of the <see cref="CreateSeriesOfObjectsDialog" /> class. 
      /// </summary>
      /// <param name="createSeriesService">the CreateSeries service</param>
      public CreateSeriesOfObjectsDialog(ICreateSeriesService createSeriesService)
      {
         // Unlike the tags dialog, no owner is set here, so ownership is left to the caller.
         this.InitializeComponent();
         ElementHost.EnableModelessKeyboardInterop(this);

         this.m_createSeriesService = createSeriesService;
      }

      /// <summary>
      /// Gets or sets the number of copies in each column
      /// </summary>
      public int ColumnCopies
      {
         get { return this.m_NumericUpDownColumns.Value; }
         set { this.m_NumericUpDownColumns.Value = value; }
      }

      /// <summary>
      /// Gets or sets the number of copies in each row
      /// </summary>
      public int RowCopies
      {
         get { return this.m_NumericUpDownRows.Value; }
         set { this.m_NumericUpDownRows.Value = value; }
      }

      /// <summary>
      /// Gets or sets the gap between the columns
      /// </summary>
      public int ColumnSpacing
      {
         get { return this.m_NumericUpDownHorizontalSpacing.Value; }
         set { this.m_NumericUpDownHorizontalSpacing.Value = value; }
      }

      /// <summary>
      /// Gets or sets the gap between the rows
      /// </summary>
      public int RowSpacing
      {
         get { return this.m_NumericUpDownVerticalSpacing.Value; }
         set { this.m_NumericUpDownVerticalSpacing.Value = value; }
      }


      /// <summary>
      /// Gets or sets the number of addresses a new copy is incremented by
      /// </summary>
      public int AddressIncrementation
      {
         get { return this.m_NumericUpDownAddressIncrement.Value; }
         set { this.m_NumericUpDownAddressIncrement.Value = value; }
      }

      /// <summary>
      /// Disabling the group box only greys out the increment control; its value is still passed to
      /// the service on OK.
      /// </summary>
      public bool IsAddressIncrementationEnabled
      {
         get { return this.m_AddressIncrementGroupBox.IsEnabled; }
         set { this.m_AddressIncrementGroupBox.IsEnabled = value; }
      }
      
      /// <summary>
      /// Gets if the rows are positioned under each other or next to each other
      /// </summary>
      public bool IsVertical
      {
         // IsChecked is nullable, so an indeterminate radio button counts as horizontal.
         get { return this.m_RadioButtonVertical.IsChecked == true; }
      }

      /// <summary>
      /// Triggers the creation of objects and closes the dialog
      /// </summary>
      protected override void OnOK()
      {
         // The dialog is closed before objects are created, so the values read afterwards come
         // from controls of a closed window, and an exception from the service can no longer
         // return the user to the dialog.
         base.OnOK();
         this.Close();
         // Arguments run columns, rows, column spacing, row spacing, address increment,
         // orientation; for example 3, 2, 10, 5, 1, false is a 3 by 2 grid with 10 and 5 unit gaps
         // and addresses stepping by 1.
         this.m_createSeriesService.CreateSeriesOfObjects(this.ColumnCopies, this.RowCopies, this.ColumnSpacing, this.RowSpacing, this.AddressIncrementation, this.IsVertical);
      }

      /// <summary>
      /// Closes the dialog
      /// </summary>
      protected override void OnCancel()
      {
         base.OnCancel();
         this.Close();
      }
   }
}
