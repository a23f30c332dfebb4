/*
 * Routes every insertion through SetController before the base list stores the item: named items
 * go to the three-argument overload, unnamed ones to the base two-argument insert.
 */
using System;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Interfaces;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    public abstract class DataItemsBase<T> : OwnedList<T> where T : class, INamedItem, System.ComponentModel.IComponent
    {
        protected abstract void SetController(T item);

        protected DataItemsBase(System.ComponentModel.IComponent owner, Type typeToCreate) : base(owner, typeToCreate)
        {
        }

        protected override void InsertItem(int index, T item)
        {
            if (!string.IsNullOrEmpty(item.Name))
            {
                InsertItem(index, item, item.Name);
                return;
            }

            SetController(item);
            base.InsertItem(index, item);
        }

        protected override void InsertItem(int index, T item, string name)
        {
            // Assigning the controller first means the item already has it when the base list adds
            // it under name.
            SetController(item);
            base.InsertItem(index, item, name);
        }
    }
}
