/*
 * Keeps an ordered list of BaseObject items for one form behind the non-generic IList interface,
 * so callers can pass plain objects. Each incoming value is type-tested with "as". Anything that
 * isn't a BaseObject, null included, is not stored: the member returns -1 or false, or leaves the
 * list unchanged. Add is the only member that writes the owner form into an item, and
 * QueryInvalidate passes an invalidation request on to every held item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Controls.Controls;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    public class BaseObjectList : IList
    {        
        /// <summary>
        /// Backing store for every member. Duplicates are allowed because Add does no Contains
        /// check.
        /// </summary>
        private List<BaseObject> baseObjectsCollection = new List<BaseObject>();
        /// <summary>
        /// Form given to each item on Add; it is set once, in the constructor.
        /// </summary>
        private Form ownerForm;

        public BaseObjectList(Form ownerForm)
        {
            this.ownerForm = ownerForm;
        }

        #region IList Members

        /// <summary>
        /// Appends the item, sets its OwnerForm and returns its new position. With two items
        /// already held, the next Add returns 2. A non-BaseObject value is not stored and gets -1.
        /// </summary>
        public int Add(object value)
        {
            BaseObject baseObject = value as BaseObject;

            if (baseObject != null)
            {
                this.baseObjectsCollection.Add(baseObject);

                baseObject.OwnerForm = this.ownerForm;

                return this.baseObjectsCollection.Count - 1;
            }
            else
                return -1;
        }

        public void Clear()
        {
            this.baseObjectsCollection.Clear();
        }

        public bool Contains(object value)
        {
            BaseObject baseObject = value as BaseObject;

            if (baseObject != null)
                return this.baseObjectsCollection.Contains(baseObject);
            else
                return false;
        }

        public int IndexOf(object value)
        {
            BaseObject baseObject = value as BaseObject;

            if (baseObject != null)
                return this.baseObjectsCollection.IndexOf(baseObject);
            else
                return -1;
        }

        /// <summary>
        /// For a BaseObject, the index rules come from List.Insert: 0 through Count is accepted,
        /// and any other index throws ArgumentOutOfRangeException.
        /// </summary>
        public void Insert(int index, object value)
        {
            BaseObject baseObject = value as BaseObject;

            if (baseObject != null)
                this.baseObjectsCollection.Insert(index, baseObject);
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Removes only the first matching occurrence, as List.Remove does.
        /// </summary>
        public void Remove(object value)
        {
            BaseObject baseObject = value as BaseObject;

            if (baseObject != null)
                this.baseObjectsCollection.Remove(baseObject);
        }

        public void RemoveAt(int index)
        {
            this.baseObjectsCollection.RemoveAt(index);
        }

        public object this[int index]
        {
            get
            {
                return this.baseObjectsCollection[index];
            }
            set
            {
                BaseObject baseObject = value as BaseObject;

                if (baseObject != null)
                    this.baseObjectsCollection[index] = baseObject;
            }
        }

        /// <summary>
        /// Calls QueryInvalidation on each item in list order. An empty list does nothing.
        /// </summary>
        public void QueryInvalidate()
        {
            foreach (BaseObject bo in this.baseObjectsCollection)
                bo.QueryInvalidation();
        }

        #endregion

        #region ICollection Members

        /// <summary>
        /// Only a start index of 0 is accepted. Count items are copied from a snapshot array, so
        /// the target must hold at least Count elements.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            if (array == null)
                throw new ArgumentNullException("array");
            else if (index != 0)
                throw new ArgumentException("Index must be 0.", "index");
            else
                Array.Copy(this.baseObjectsCollection.ToArray(), array, this.baseObjectsCollection.Count);            
        }

        public int Count
        {
            get { return this.baseObjectsCollection.Count; }
        }

        public bool IsSynchronized
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public object SyncRoot
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        #endregion        

        #region IEnumerable Members

        /// <summary>
        /// Returns the List's own enumerator, so changing the list during enumeration makes the
        /// next MoveNext throw InvalidOperationException.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this.baseObjectsCollection.GetEnumerator();
        }

        #endregion
    }
}
