/*
 * Holds the two restore choices for the dialog. Each setter raises a change notification so the
 * bound check boxes stay in step. Confirming is possible only while at least one database is
 * selected.
 */
using Peldevio.ApplicationFramework.Common.HarrisStyleDialog;

namespace Peldevio.ApplicationFramework.Tools.Database.RestoreDatabases
{
    public class RestoreDatabasesViewModel : HarrisDialogViewModel
    {
        private bool _mainDatabase;
        private bool _nonVolatileDatabase;

        public RestoreDatabasesViewModel()
        {
            MainTitle = RestoreDatabasesResources.DialogTitle;
            SubTitle = RestoreDatabasesResources.SubTitle;
        }

        public bool MainDatabase
        {
            get { return _mainDatabase; }
            set
            {
                _mainDatabase = value;
                FirePropertyChanged("MainDatabase");
            }
        }

        public bool NonVolatileDatabase
        {
            get { return _nonVolatileDatabase; }
            set
            {
                _nonVolatileDatabase = value;
                FirePropertyChanged("NonVolatileDatabase");
            }
        }

        /// <summary>
        /// For example, with both flags false this returns false and the confirm button stays
        /// disabled; one true flag enables it.
        /// </summary>
        protected override bool CanConfirmCommand()
        {
            return MainDatabase || NonVolatileDatabase;
        }
    }
}
