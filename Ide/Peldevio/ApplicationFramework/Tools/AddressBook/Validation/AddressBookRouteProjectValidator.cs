/*
 * Checks during project validation that every contact used by the alarm routes exists in the
 * address book. It asks the alarm distributor's route manager for the result and turns failures
 * into compiler errors in the error list. When the address book itself is missing, a single error
 * for that replaces the per-contact messages.
 */
using System.ComponentModel.Composition;
using Core.Api.ProjectValidation;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;

namespace Peldevio.ApplicationFramework.Tools.AddressBook.Validation
{
    [Export(typeof(IProjectValidator))]
    internal sealed class AddressBookRouteProjectValidator : ProjectValidatorBase
    {
        #region Methods

        public override bool Validate()
        {
            var unavailableContacts = ValidateRouteContacts();

            // The address book is only looked up after a failed check, to pick which errors to
            // report.
            if (!unavailableContacts.ValidationOK)
            {
                if (GetAddressBook() == null)
                {
                    ErrorListService.AddNewCompilerError(TextsIde.AddressBookIsMissing,false);
                    return false;
                }

                foreach (string error in unavailableContacts.Messages)
                {
                    ErrorListService.AddNewCompilerError(error, false);
                }

                return false;
            }
            else
                return true;
        }


        private ContactValidationResult ValidateRouteContacts()
        {
            var result = new ContactValidationResult();

            // Without the reference service or the alarm distributor, a freshly constructed result
            // is returned as is.
            if (GlobalReferenceService == null)
                return result;

            var alarmDistributor = GlobalReferenceService.GetObject<IAlarmDistributorServer>(IdSecondsFeature.Name);
            if (alarmDistributor == null)
                return result;

            return alarmDistributor.RouteManager.ValidateRouteContactsExistInAddressBook();
        }

        private IAddressBook GetAddressBook()
        {
            return GlobalReferenceService.GetObject<IAddressBook>("AddressBook");
        }

        #endregion
    }
}
