/*
 * Lets behaviors be set through a style or directly on an element. Both attached properties share
 * one change handler, which clones each behavior of the assigned collection into the element's
 * Interaction behavior list. A behavior is skipped when one of the same exact type is already in
 * that list, so style and local collections never add a second behavior of a present type.
 * Behaviors are only ever added here; assigning another collection does not remove clones made
 * from an earlier one.
 */
using System.Linq;
using System.Windows;
using System.Windows.Interactivity;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    public static class BehaviorAggregator
    {
        public static readonly DependencyProperty StyleBehaviorsProperty;
        public static readonly DependencyProperty LocalBehaviorsProperty;

        static BehaviorAggregator()
        {
            var behaviorsPropertyMetadata = new FrameworkPropertyMetadata(OnBehaviorsChanged, CoerceBehaviors);
            StyleBehaviorsProperty = DependencyProperty.RegisterAttached("StyleBehaviors", typeof(AggregatedBehaviorCollection), typeof(BehaviorAggregator), behaviorsPropertyMetadata);
            // A fresh metadata object is built for the second registration because WPF refuses a
            // metadata instance that is already tied to another property.
            behaviorsPropertyMetadata = new FrameworkPropertyMetadata(OnBehaviorsChanged, CoerceBehaviors);
            LocalBehaviorsProperty = DependencyProperty.RegisterAttached("LocalBehaviors", typeof(AggregatedBehaviorCollection), typeof(BehaviorAggregator), behaviorsPropertyMetadata);
        }

        /// <summary>
        /// Returns the value unchanged, so coercion never alters the assigned collection.
        /// </summary>
        private static object CoerceBehaviors(DependencyObject d, object baseValue)
        {
            return baseValue;
        }

        public static AggregatedBehaviorCollection GetStyleBehaviors(DependencyObject dependencyObject)
        {
            return (AggregatedBehaviorCollection)dependencyObject.GetValue(StyleBehaviorsProperty);
        }

        public static void SetStyleBehaviors(DependencyObject dependencyObject, AggregatedBehaviorCollection behaviors)
        {
            dependencyObject.SetValue(StyleBehaviorsProperty, behaviors);
        }

        public static AggregatedBehaviorCollection GetLocalBehaviors(DependencyObject dependencyObject)
        {
            return (AggregatedBehaviorCollection)dependencyObject.GetValue(LocalBehaviorsProperty);
        }

        public static void SetLocalBehaviors(DependencyObject dependencyObject, AggregatedBehaviorCollection behaviors)
        {
            dependencyObject.SetValue(LocalBehaviorsProperty, behaviors);
        }

        private static void OnBehaviorsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var interactivityBehaviors = Interaction.GetBehaviors(d);
            // Clearing the property to null removes nothing from the element.
            if (!(e.NewValue is AggregatedBehaviorCollection aggregatedBehaviors))
            {
                return;
            }

            foreach (var behavior in aggregatedBehaviors)
            {
                if (ContainsAny(interactivityBehaviors, behavior))
                {
                    continue;
                }

                // Cloned because a Behavior instance attaches to only one object, while a
                // collection set in a style is shared by every element using that style.
                Behavior behaviorClone = (Behavior)behavior.Clone();
                interactivityBehaviors.Add(behaviorClone);
            }
        }

        private static bool ContainsAny(BehaviorCollection interactivityBehaviors, Behavior behavior)
        {
            // Compares exact runtime types, so a subclass of an attached behavior's type counts as
            // a different behavior.
            var behaviorList = interactivityBehaviors.Select(interactivityBehavior => interactivityBehavior.GetType());

            return behaviorList.Where(behaviorType =>
                        behaviorType.Equals(
                            behavior.GetType())).Any();
        }
    }
}
