namespace Peldevio.ApplicationFramework.Tools.CreateSeries
{
   using System.Windows;
   using System.Windows.Forms.Integration;
   using System.Windows.Interop;

   using Peldevio.ApplicationFramework.Common.Commands;
   using Peldevio.ApplicationFramework.Common.Dialogs;
   using Peldevio.ApplicationFramework.Interfaces;

   /// <summary>
   /// The dialog for creating a series of tags
   /// </summary>
   public partial class CreateSeriesOfTagsDialog : DialogWindow
   {
      /// <summary>
      /// The CreateSeries service.
      /// </summary>
      private readonly ICreateSeriesService m_createSeriesService;

      /// <summary>
      /// Initializes a new instance of the <see cref="CreateSeriesOfTagsDialog" /> class. 
      /// </summary>
      public CreateSeriesOfTagsDialog()
      {
         this.InitializeComponent();
         // Owning the dialog by the main window keeps it above that window and ties its lifetime
         // to it.
         this.MakeMainWindowOwner();
         // Needed so keyboard input reaches this WPF window while Windows Forms hosts the main
         // window; without it text and tab keys can be lost.
         ElementHost.EnableModelessKeyboardInterop(this);
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="CreateSeriesOfTagsDialog" /> class. 
      /// </summary>
      /// <param name="createSeriesService">the CreateSeries service</param>
      public CreateSeriesOfTagsDialog(ICreateSeriesService createSeriesService)
         : this()
      {
         // Chains to the parameterless constructor so the window is set up before the service is
         // stored. The parameterless constructor leaves the service null, so OK would then throw.
         this.m_createSeriesService = createSeriesService;
      }

      /// <summary>
      /// Triggers the creation of tags and closes the dialog
      /// </summary>
      protected override void OnOK()
      {
         // Tags are created before the dialog closes, so any exception here leaves the dialog open
         // and skips base.OnOK.
         this.m_createSeriesService.CreateSeriesOfTags(this.m_NumericUpDownNumberOfCopies.Value, this.m_NumericUpDownAddressIncrement.Value);
         this.Close();
         base.OnOK();
      }

      /// <summary>
      /// Closes the dialog
      /// </summary>
      protected override void OnCancel()
      {
         // Cancel creates nothing; the base handling runs before the window is closed.
         base.OnCancel();
         this.Close();
      }
   }
}
