/*
 * Pairs a predicate with an on/off switch, so a filter can stay registered while turned off; the
 * predicate is fixed at construction and only the switch can change.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public class ItemFilter<T> : IFuncFilter<T>
    {
        private readonly Func<T, bool> filter;
        private bool isActive;

        public ItemFilter(Func<T, bool> filter, bool isActive = true)
        {
            this.filter = filter;
            this.IsActive = isActive;
        }

        public Func<T, bool> Filter
        {
            get { return this.filter; }
        }

        public bool IsActive
        {
            get
            {
                return this.isActive;
            }
            set
            {
                this.isActive = value;
            }
        }
    }
}
