// Stand-in for System.Windows.Interactivity.TriggerAction / TriggerAction<T> (Blend SDK, not served): an action a trigger invokes on its element.
using System.Windows.Media.Animation;

namespace System.Windows.Interactivity
{
    /// <summary>An action attached to one element; a trigger calls <see cref="Invoke"/> when it fires.</summary>
    public abstract class TriggerAction : Animatable
    {
        private readonly Type associatedType;

        internal TriggerAction(Type associatedType)
        {
            this.associatedType = associatedType;
        }

        /// <summary>The element this action is attached to, or null.</summary>
        protected DependencyObject AssociatedObject { get; private set; }

        /// <summary>Attaches to <paramref name="dependencyObject"/>.</summary>
        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject != null && !associatedType.IsInstanceOfType(dependencyObject))
            {
                throw new InvalidOperationException("The action cannot be attached to an element of type " + dependencyObject.GetType().FullName + ".");
            }

            AssociatedObject = dependencyObject;
        }

        /// <summary>Detaches from the element.</summary>
        public void Detach()
        {
            AssociatedObject = null;
        }

        /// <summary>Invokes the action with the trigger's parameter (for an event trigger, the event arguments).</summary>
        public void CallInvoke(object parameter)
        {
            if (AssociatedObject != null)
            {
                Invoke(parameter);
            }
        }

        /// <summary>Does the action's work.</summary>
        protected abstract void Invoke(object parameter);

        /// <inheritdoc />
        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    /// <summary>An action attached to an element of type <typeparamref name="T"/>.</summary>
    public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
    {
        protected TriggerAction() : base(typeof(T))
        {
        }

        /// <summary>The element this action is attached to, or null.</summary>
        protected new T AssociatedObject
        {
            get { return (T)base.AssociatedObject; }
        }
    }
}
