/*
 * Backs the address book designer: it creates contacts, exports the book to a CSV file and imports
 * contacts from one. New contact ids come from the book's LastUsedContactId, which is raised by
 * one and stored back for every contact made, including each imported row. Import gathers rejected
 * email or phone values in _invalidData while reading and reports them in one message box at the
 * end. Failures in export or import are caught and shown to the user rather than thrown.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using CsvHelper;
using CsvHelper.Configuration;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.AddressBook;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.AddressBook
{
    /// <summary>
    /// Designer for the address book tool.
    /// </summary>
    public class AddressBookRootDesigner : DesignerBase
    {
        /// <summary>
        /// Collects rejected import values as "value," pieces; it is cleared at the start of each
        /// import.
        /// </summary>
        private string _invalidData = string.Empty;

        #region Constructor
        /// <summary>
        /// Constructor of the class.
        /// </summary>
        public AddressBookRootDesigner() : base(typeof(AddressBookDesignerView))
        {
        }
        #endregion
        #region Properties
        private IAddressBook Addressbook
        {
            get { return Component as IAddressBook; }
        }
        private IMessageBoxServiceIde MessageBoxService
        {
            get
            {
                var service = ServiceContainerCF.GetService<IMessageBoxServiceIde>();
                return service == null ? null : service;
            }
        }
        #endregion

        #region Internal methods
        internal Contact CreateContact()
        {
            Contact newContact = new Contact();
            newContact.FirstName = TextsIde.NewContact + newContact.ContactID;
            // The id is the last used id plus one and is written back at once, so the next contact
            // gets the following number, for example 7 then 8.
            newContact.ContactID = Addressbook.LastUsedContactId + 1;
            Addressbook.LastUsedContactId = newContact.ContactID;
            return newContact;
        }

        internal void ExportToCsv(string fileName)
        {
            // A null file name ends the export with no file and no message.
            if (fileName == null)
                return;

            try
            {
                using var write = new StreamWriter(fileName);
                // The header row fixes the column order that each contact row below repeats.
                var columnNames = new string[] { "LastName", "FirstName", "EmailAddress", "PhoneNumber" };
                write.WriteLine(string.Join(",", columnNames));
                foreach (Contact contact in Addressbook.Contacts)
                {
                    var contctInfo = new string[] { contact.LastName, contact.FirstName, contact.EmailAddress, contact.PhoneNumber };
                    // Fields are joined with plain commas and no quoting.
                    write.WriteLine(string.Join(",", contctInfo));
                }
            }
            catch (Exception ex)
            {
                MessageBoxService.Show(TextsIde.AnErrorOccurredWhileSavingTheFileError + "\n" + ex.Message, TextsIde.ExportAddressBook, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);
                // Returning here skips the completion message, so the user sees only the error.
                return;
            }

            MessageBoxService.Show(TextsIde.ExportCompleted, TextsIde.ExportAddressBook, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Information, PeldevioDialogResult.OK);
        }

        internal void ImportFromCsv(string fileName)
        {
            _invalidData = string.Empty;
            try
            {
                var csvConfig = new CsvConfiguration(CultureInfo.InvariantCulture)
                {
                    Delimiter = ",",
                    HasHeaderRecord = true
                };
                using var reader = new StreamReader(fileName);
                using var csv = new CsvReader(reader, csvConfig);
                // The first row is read as the header, and its column names decide which contact
                // field each later value goes to.
                csv.Read();
                csv.ReadHeader();
                string[] headerRow = csv.HeaderRecord;
                while (csv.Read())
                {
                    var contact = CreateContactFromRow(csv, headerRow);
                    if (contact != null)
                    {
                        // Contacts are added as each row is read, so rows read before an exception
                        // stay in the book.
                        Addressbook.Contacts.Add(contact);
                    }
                }

                if (!string.IsNullOrWhiteSpace(_invalidData))
                {
                    // The trailing comma left by the last piece is trimmed before display.
                    MessageBoxService.Show(_invalidData.TrimEnd(','), TextsIde.InvalidData, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);
                }
            }
            catch (Exception ex)
            {
                MessageBoxService.Show(TextsIde.AnErrorOccurredWhileImportingTheFileError + "\n" + ex.Message, TextsIde.ImportAddressBook, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);
                return;
            }
        }
        #endregion

        #region Private methods
        private Contact CreateContactFromRow(CsvReader reader, string[] headerRow)
        {
            bool isValid = true;
            Contact contact = new Contact();
            // An id is taken from the book before the header check, so a null header still uses up
            // one id.
            contact.ContactID = Addressbook.LastUsedContactId + 1;
            Addressbook.LastUsedContactId = contact.ContactID;
            if (headerRow == null)
                return null;

            for (var i = 0; i < headerRow.Length; i++)
            {
                var columnName = headerRow[i];
                string columnValue = reader.GetField(i);
                // Only the four contact column names are matched; any other column is read and
                // ignored.
                switch (columnName)
                {
                    case nameof(contact.FirstName):
                        contact.FirstName = columnValue;
                        break;
                    case nameof(contact.LastName):
                        contact.LastName = columnValue;
                        break;
                    case nameof(contact.EmailAddress):
                        isValid = AddressBookValidationHelper.ValidateEmailAddress(columnValue);
                        // A value that fails validation is stored as an empty string instead.
                        contact.EmailAddress = isValid ? columnValue : "";
                        break;
                    case nameof(contact.PhoneNumber):
                        isValid = AddressBookValidationHelper.ValidatePhoneNumber(columnValue);
                        contact.PhoneNumber = isValid ? columnValue : "";
                        break;
                }
                if (!isValid)
                {
                    // Rejected values are put in front of the earlier ones, so "a" then "b" yields
                    // "b,a," and is shown as "b,a".
                    _invalidData = $"{columnValue}," + _invalidData;
                }
            }
            return contact;
        }
        #endregion
    }
}
