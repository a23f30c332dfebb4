/*
 * Code-behind for the e-mail property page: it takes its view model from the DataContext set by
 * InitializeComponent and runs that model's validation before the base page's.
 */
using System.CodeDom.Compiler;
using System.ComponentModel.Design;
using Peldevio.ApplicationFramework.Controls.PropertySheet;
using Peldevio.ApplicationFramework.Tools.Email.ViewModel;
using Peldevio.ApplicationFramework.Tools.Properties;

namespace Peldevio.ApplicationFramework.Tools.Email.PropertyPages
{
	/// <summary>
	/// Interaction logic for EmailPropertyPage.xaml
	/// </summary>
	public partial class EmailPropertyPage
	{
        #region Data Members

		private readonly EmailPropertyPageViewModel vEmailPropertyPageViewModel;
		
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="EmailPropertyPage"/> class.
        /// </summary>
		public EmailPropertyPage()
		{
			InitializeComponent();

			// Throws if DataContext is not an EmailPropertyPageViewModel.
			vEmailPropertyPageViewModel = (EmailPropertyPageViewModel) DataContext;
			HelpId = HelpProperties.EmailPropertyPage;
		}

        #region Public Methods

        public override bool Validate()
        {
            // base.Validate runs only after the view model has accepted and saved the input.
            return vEmailPropertyPageViewModel.Validate() && base.Validate();
        }

        #endregion
    }
}
