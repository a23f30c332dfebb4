/*
 * A freezable list of behaviors, used as the value type of the attached properties in
 * BehaviorAggregator so that such a list can be declared in XAML, inside a style or locally.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interactivity;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    public class AggregatedBehaviorCollection : FreezableCollection<Behavior>
    {
        public AggregatedBehaviorCollection() : base()
        {
        }

        public AggregatedBehaviorCollection(int capacity) : base(capacity)
        {
        }

        public AggregatedBehaviorCollection(IEnumerable<Behavior> collection) : base(collection)
        {
        }

        /// <summary>
        /// Freezable copying calls this to get a new, empty instance of this exact type, which the
        /// base class then fills.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new AggregatedBehaviorCollection();
        }
    }
}
