/*
 * A string-valued interval that holds a reference to the element owning it, so designer tooling
 * can clone it, find its parent and label it. The label comes from the interval's position in the
 * owner's interval list.
 */
using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces;
using System.Windows;
using Peldevio.ApplicationFramework.Common;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Mappings;

namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    [MappedCFTypeProvider(typeof(StringIntervalMappedCFTypeProvider))]
    public class StringInterval : Interval<string>, ICloneable, IParentContainer, IDisplayName
    {
        private FrameworkElement owner;

        public override string ToString()
        {
            // Shows the interval's string Value, not its Start and End bounds.
            return this.Value;
        }

        protected virtual object Clone()
        {
            // Copies the owner reference and the Start, End and Value properties into a new
            // instance; the owner element itself is shared, not copied.
            return new StringInterval()
            {
                owner = owner,
                Start = this.Start,
                End = this.End,
                Value = this.Value
            };
        }

        #region Properties

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public FrameworkElement Owner
        {
            get
            {
                return owner;
            }
            set
            {
                owner = value;
            }
        }

        private string DisplayName
        {
            get
            {
                // Gives, for example, "Item: 2" when the owner's Intervals.IndexOf returns 2 for
                // this interval. When Owner is null or does not implement ISupportStringIntervals,
                // the name is empty.
                if (Owner is ISupportStringIntervals stringInterval)
                {
                    var index = stringInterval.Intervals.IndexOf(this);
                    return string.Format("Item: {0}", index);
                }
                return string.Empty;
            }
        }
        #endregion

        #region Interface implementations
        object ICloneable.Clone()
        {
            return Clone();
        }

        object IParentContainer.Parent
        {
            get { return Owner; }
        }

        string IDisplayName.DisplayName
        {
            get { return DisplayName; }
        }
        #endregion

    }
}
