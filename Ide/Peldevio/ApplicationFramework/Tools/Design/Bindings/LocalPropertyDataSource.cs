/*
 * A binding data source that lists the given binding source descriptions under the Aliases text.
 * It reports that it is neither the default source nor able to add items. AddNew always throws,
 * which matches IsAddSupported being false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Core.Controls.Api.Bindings.DataSources;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Design.Bindings
{
    public class LocalPropertyDataSource : IDataSource
    {
        private readonly ObservableCollection<BindingSourceDescription> items;

        public LocalPropertyDataSource(IEnumerable<BindingSourceDescription> items)
        {
            Assert.IsNotNull(items, nameof(items));
            // The input is copied into a new collection. Later changes to the original enumerable
            // are therefore not seen, while changes made through Items are.
            this.items = new ObservableCollection<BindingSourceDescription>(items);
        }

        public string Name
        {
            get
            {
                return TextsIde.Aliases;
            }
        }

        public bool IsDefault
        {
            get
            {
                return false;
            }
        }

        public bool IsAddSupported
        {
            get
            {
                return false;
            }
        }

        public ObservableCollection<BindingSourceDescription> Items
        {
            get
            {
                return items;
            }
        }

        public BindingSourceDescription AddNew(string name)
        {
            throw new InvalidOperationException($"{nameof(LocalPropertyDataSource)}.{nameof(AddNew)} method must not be called, because {nameof(IsAddSupported)} is {false}.");
        }
    }
}
