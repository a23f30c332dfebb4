// Stand-in for System.Windows.Interactivity.Behavior / Behavior<T> (Blend SDK, not served): attaches to one element, calls OnAttached/OnDetaching.
using System.Windows.Media.Animation;

namespace System.Windows.Interactivity
{
    /// <summary>A behavior attached to one element through <see cref="Interaction.GetBehaviors"/>.</summary>
    public abstract class Behavior : Animatable
    {
        private readonly Type associatedType;
        private DependencyObject associatedObject;

        internal Behavior(Type associatedType)
        {
            this.associatedType = associatedType;
        }

        /// <summary>The element this behavior is attached to, or null.</summary>
        protected DependencyObject AssociatedObject
        {
            get { return associatedObject; }
        }

        /// <summary>The type of element this behavior attaches to.</summary>
        protected Type AssociatedType
        {
            get { return associatedType; }
        }

        /// <summary>Attaches to <paramref name="dependencyObject"/>.</summary>
        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == associatedObject)
            {
                return;
            }

            if (associatedObject != null)
            {
                throw new InvalidOperationException("The behavior is attached to another element already.");
            }

            if (dependencyObject != null && !associatedType.IsInstanceOfType(dependencyObject))
            {
                throw new InvalidOperationException("The behavior cannot be attached to an element of type " + dependencyObject.GetType().FullName + ".");
            }

            WritePreamble();
            associatedObject = dependencyObject;
            WritePostscript();
            OnAttached();
        }

        /// <summary>Detaches from the element.</summary>
        public void Detach()
        {
            OnDetaching();
            WritePreamble();
            associatedObject = null;
            WritePostscript();
        }

        /// <summary>Called after the behavior is attached.</summary>
        protected virtual void OnAttached()
        {
        }

        /// <summary>Called before the behavior is detached.</summary>
        protected virtual void OnDetaching()
        {
        }

        /// <inheritdoc />
        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    /// <summary>A behavior for elements of type <typeparamref name="T"/>.</summary>
    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        /// <summary>Initializes a new instance.</summary>
        protected Behavior()
            : base(typeof(T))
        {
        }

        /// <summary>The element this behavior is attached to, or null.</summary>
        protected new T AssociatedObject
        {
            get { return (T)base.AssociatedObject; }
        }
    }
}
