/*
 * Lets a Style set interactivity behaviors and triggers through attached properties, which a plain
 * Style setter cannot do with Interaction's own collections. Each property's change callback
 * copies the items of the new value into the element's Interaction behaviors or triggers
 * collection. Values default to null, and only non-null new values add anything.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interactivity;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    public static class StyleInteractivity
    {
        /// <summary>
        /// Changing the value runs BehaviorsPropertyChangedCallback, which is the only path that
        /// moves items into Interaction.
        /// </summary>
        public static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached(
                "Behaviors",
                typeof(StyleBehaviors),
                typeof(StyleInteractivity),
                new UIPropertyMetadata(null, BehaviorsPropertyChangedCallback)
            );

        /// <summary>
        /// Counterpart of BehaviorsProperty for triggers, using TriggersPropertyChangedCallback.
        /// </summary>
        public static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached(
                "Triggers",
                typeof(StyleTriggers),
                typeof(StyleInteractivity),
                new UIPropertyMetadata(null, TriggersPropertyChangedCallback)
            );

        public static StyleBehaviors GetBehaviors(DependencyObject target)
        {
            return (StyleBehaviors)target.GetValue(BehaviorsProperty);
        }

        public static void SetBehaviors(DependencyObject target, StyleBehaviors value)
        {
            target.SetValue(BehaviorsProperty, value);
        }

        /// <summary>
        /// Items are added to the existing Interaction collection and never removed, so each new
        /// value adds to what is already attached. A null value adds nothing.
        /// </summary>
        private static void BehaviorsPropertyChangedCallback(DependencyObject source,
            DependencyPropertyChangedEventArgs e)
        {
            var behaviorCollection = Interaction.GetBehaviors(source);
            var list = (StyleBehaviors)e.NewValue;
            if (list == null)
            {
                return;
            }
            foreach (var behavior in list)
            {
                behaviorCollection.Add(behavior);
            }
        }

        public static StyleTriggers GetTriggers(DependencyObject target)
        {
            return (StyleTriggers)target.GetValue(TriggersProperty);
        }

        public static void SetTriggers(DependencyObject target, StyleTriggers value)
        {
            target.SetValue(TriggersProperty, value);
        }

        /// <summary>
        /// Follows the same add-only rule as the behaviors callback: triggers are appended to the
        /// Interaction triggers collection, none are removed, and a null value adds nothing.
        /// </summary>
        private static void TriggersPropertyChangedCallback(DependencyObject source,
            DependencyPropertyChangedEventArgs e)
        {
            // Despite its name, this variable holds the element's Interaction triggers collection.
            var behaviorCollection = Interaction.GetTriggers(source);
            var list = (StyleTriggers)e.NewValue;
            if (list == null)
            {
                return;
            }
            foreach (var trigger in list)
            {
                behaviorCollection.Add(trigger);
            }
        }
    }

    /// <summary>
    /// List type that Styles use as the value of the Triggers attached property.
    /// </summary>
    public class StyleTriggers : List<System.Windows.Interactivity.TriggerBase> { }
}
