// Stand-in for System.Windows.Interactivity.TriggerBase (Blend SDK, not served): a trigger attached to one element.
using System.Windows.Media.Animation;

namespace System.Windows.Interactivity
{
    /// <summary>A trigger attached to one element through <see cref="Interaction.GetTriggers"/>.</summary>
    public abstract class TriggerBase : Animatable
    {
        /// <summary>The element this trigger is attached to, or null.</summary>
        protected DependencyObject AssociatedObject { get; private set; }

        /// <summary>Attaches to <paramref name="dependencyObject"/>.</summary>
        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = dependencyObject;
            OnAttached();
        }

        /// <summary>Detaches from the element.</summary>
        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        /// <summary>Called after the trigger is attached.</summary>
        protected virtual void OnAttached()
        {
        }

        /// <summary>Called before the trigger is detached.</summary>
        protected virtual void OnDetaching()
        {
        }

        /// <inheritdoc />
        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }
}
