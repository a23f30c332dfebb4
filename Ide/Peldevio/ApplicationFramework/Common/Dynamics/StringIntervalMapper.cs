using System.ComponentModel;
using System.Windows;

using Core.Controls.Api.Designer;
using Core.Controls.Api.Mappings;

using Peldevio.ApplicationFramework.Common.Behaviors;

namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    /// <summary>
    /// The interval mapper which stores intervals (ranges) and maps them to string values.
    /// This mapper can be used when defining state display in conjunction with graphical objects.
    /// Common usage for a data value of type double is to set the display string to 
    /// <see cref="Dynamics.Interval{T}.Value"/> of an interval.
    /// </summary>
    [MappedCFType(typeof(StringIntervalMapperCF))]
    public class StringIntervalMapper : IntervalMapper<string, StringInterval, StringIntervalList>
    {
        #region Fields

        private FrameworkElement owner;

        #endregion

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public StringIntervalMapper()
            : this(null)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">The <see cref="FrameworkElement"/> which holds this <see cref="StringIntervalMapper"/>.</param>
        public StringIntervalMapper(FrameworkElement owner)
        {
            Owner = owner;
        }
        #endregion //Constructors

        #region OnIntervalsChanged

        /// <summary>
        /// The callback which gets called when intervals are added to or removed from the interval list.
        /// </summary>
        /// <param name="sender">The object on which the event is fired.</param>
        /// <param name="e">The event args of the list change.</param>
        protected override void OnIntervalsChanged(object sender, ListChangedEventArgs e)
        {
            // The base handling runs first, even in design mode or without an owner.
            base.OnIntervalsChanged(sender, e);

            // ignore this in design mode
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            if (owner == null)
            {
                return;
            }

            // The owner's rebind flag tracks whether any interval exists: on while the list is
            // non-empty, off when it empties. It is only written when it would change to true, but
            // always written when the list is empty.
            if (Intervals.Count > 0)
            {
                if (!IntervalMapperBindingsBehavior.GetRebindInRuntime(owner))
                {
                    IntervalMapperBindingsBehavior.SetRebindInRuntime(owner, true);
                }
            }
            else
            {
                // Clearing the last interval turns rebinding off again.
                IntervalMapperBindingsBehavior.SetRebindInRuntime(owner, false);
            }
        }
        #endregion

        /// <summary>
        /// The <see cref="FrameworkElement"/> which holds this <see cref="StringIntervalMapper"/>.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FrameworkElement Owner
        {
            get
            {
                return owner;
            }

            set
            {
                // The owner is pushed down to every interval already in the list; intervals added
                // later get no owner from this setter.
                owner = value;

                foreach (StringInterval interval in Intervals)
                {
                    interval.Owner = value;
                }
            }
        }
    }
}
