/*
 * Offers a list of binding sources to a binding editor and lets the user create a new one through
 * a dialog. The constructor copies the given descriptions into an observable collection exposed as
 * Items. AddNew derives a suggested name from the typed text, seeds the dialog with it, and
 * returns the dialog's result, or null when the dialog is cancelled.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Core.Controls.Api.Bindings.DataSources;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl;
using Texts = Peldevio.ApplicationFramework.Resources.Texts.TextsIde;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Bindings
{
    public class DataItemDataSource : IDataSource
    {
        /// <summary>
        /// Separator between a parent and a name in typed text; only its first character is used
        /// for splitting.
        /// </summary>
        const string bindingSeparator = "#";

        readonly ObservableCollection<BindingSourceDescription> items;

        public DataItemDataSource(IEnumerable<BindingSourceDescription> items)
        {
            Assert.IsNotNull(items, nameof(items));

            this.items = new ObservableCollection<BindingSourceDescription>(items);
        }

        public string Name => Texts.Tags;

        public bool IsDefault => true;

        public bool IsAddSupported => true;

        public ObservableCollection<BindingSourceDescription> Items => this.items;

        public BindingSourceDescription AddNew(string name)
        {
            // Text starting with the separator has no usable name part, so the dialog opens with
            // an empty suggestion.
            if (name.StartsWith(bindingSeparator))
            {
                name = string.Empty;
            }

            var plainName = string.Empty;

            if (!string.IsNullOrEmpty(name))
            {
                GetParentAndNameOfNewItem(name, out plainName);
            }

            var dialog = new AddNewTagDialog(plainName);

            if (!(dialog.ShowDialog() ?? false))
            {
                return null;
            }

            return dialog.ViewModel.Result;
        }

        static void GetParentAndNameOfNewItem(string name, out string plainName)
        {
            plainName = string.Empty;

            if (string.IsNullOrEmpty(name)) { return; }

            // Example: "Group#Tag" gives "Tag", "A#B#C" gives the second segment "B", and "Tag"
            // with no separator gives "Tag".
            var nameSplit = name.Split(new[] { bindingSeparator[0] });

            if (nameSplit.Length == 1)
            {
                if (name.Substring(name.Length - 1, 1) != bindingSeparator)
                {
                    plainName = nameSplit[0];
                }
            }
            else
            {
                plainName = nameSplit[1];
            }
        }
    }
}
