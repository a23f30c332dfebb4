/*
 * Keeps a binding list of components tied to an owner component. Inserted items are also added to
 * the owner's site container, and removed items are taken out of that container and disposed. An
 * ItemRemoving handler can veto a removal by setting Cancel. Between BeginInit and EndInit,
 * list-changed notifications are dropped. When a type to create is given, new rows are built from
 * that type's parameterless constructor unless an AddingNew handler already supplied an object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Common.Collections
{
    public class OwnedList<T> : 
        BindingList<T>, IOwnedList<T>, ISupportInitialize where T : class, IComponent
    {
        /// <summary>
        /// While true, OnListChanged discards every ListChanged notification; EndInit only clears
        /// the flag and does not replay them.
        /// </summary>
        private bool isInitializing;
        private event EventHandler<ObjectEventArgs<T>> itemRemoving;

        public OwnedList(IComponent owner)
        {
            Owner = owner;
            this.RaiseListChangedEvents = true;
        }

        public OwnedList(IComponent owner, Type typeToCreate)
            : this(owner)
        {
            TypeToCreate = typeToCreate;
            this.RaiseListChangedEvents = true;
            if (TypeToCreate != null)
            {
                this.AllowNew = true;
            }
        }

        public Type TypeToCreate { get; set; }

        public IComponent Owner { get; set; }

        protected virtual void BeginInit()
        {
            isInitializing = true;
        }

        protected virtual void EndInit()
        {
            isInitializing = false;
        }

        protected override void OnAddingNew(AddingNewEventArgs e)
        {
            base.OnAddingNew(e);
            // An object supplied by an AddingNew handler takes precedence; TypeToCreate is used
            // only when no handler set one.
            if (e.NewObject != null)
            {
                return;
            }

            if (TypeToCreate != null)
            {
                e.NewObject = Activator.CreateInstance(TypeToCreate);
            }
        }

        /// <summary>
        /// The container of the owner component.
        /// </summary>
        protected IContainer Container
        {
            get
            {
                // Container is null when there is no owner or the owner is not sited, and
                // insertion and removal then skip the container bookkeeping.
                if (Owner == null) return null;
                if (Owner.Site == null) return null;
                return Owner.Site.Container;
            }
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            // A cancelled removal returns before anything changes, so the item stays in the list
            // and the container and is not disposed.
            if (OnItemRemoving(item))
            {
                return;
            }
            if (this.Container != null)
            {
                this.Container.Remove(item);
            }
            // The list change is raised before Dispose, so ListChanged handlers still see an
            // undisposed item.
            base.RemoveItem(index);
            item.Dispose();
        }

        public event EventHandler<ObjectEventArgs<T>> ItemRemoving
        {
            add
            {
                itemRemoving += value;
            }
            remove
            {
                itemRemoving -= value;
            }
        }

        /// <summary>
        /// All handlers share one ObjectEventArgs, so the Cancel value left after the last handler
        /// decides the removal.
        /// </summary>
        private bool OnItemRemoving(T item)
        {
            var itemRemovingHandler = itemRemoving;
            if (itemRemovingHandler == null)
            {
                return false;
            }

            var eventArgs = new ObjectEventArgs<T>(item);
            itemRemovingHandler(this, eventArgs);
            return eventArgs.Cancel;
        }

        protected override void ClearItems()
        {
            // Each item goes through RemoveItem, so it is detached from the container and
            // disposed, and a removal handler is asked about each one.
            while (this.Count > 0)
            {
                RemoveItem(0);
            }
            base.ClearItems();
        }

        protected override void InsertItem(int index, T item)
        {
            if (Container != null)
            {
                // Reflection looks for a public string Name property. For example, an item whose
                // Name is "Axis1" is added as Container.Add(item, "Axis1"); a missing or empty
                // name adds it unnamed.
                var pi = item.GetType().GetProperty("Name", typeof(string));

                if (pi != null)
                {
                    var name = (string) pi.GetValue(item, null);
                    if (!String.IsNullOrEmpty(name))
                    {
                        Container.Add(item, name);
                        base.InsertItem(index, item);
                        return;
                    }
                }

                Container.Add(item);
            }

            base.InsertItem(index, item);
        }

        /// <summary>
        /// The name is passed straight to the container, which skips the reflection lookup.
        /// </summary>
        protected virtual void InsertItem(int index, T item, string name)
        {
            if (Container != null)
            {
                Container.Add(item, name);
            }

            base.InsertItem(index, item);
        }

        protected override void OnListChanged(ListChangedEventArgs e)
        {
            if (!isInitializing)
            {
                base.OnListChanged(e);
            }
        }

        #region ISupportInitialize Members

        [DebuggerStepThrough]
        void ISupportInitialize.BeginInit()
        {
            this.BeginInit();
        }

        [DebuggerStepThrough]
        void ISupportInitialize.EndInit()
        {
            this.EndInit();
        }
        #endregion
    }
}
