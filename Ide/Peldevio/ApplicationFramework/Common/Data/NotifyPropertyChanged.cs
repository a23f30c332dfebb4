/*
 * Raises property-change notifications for classes that derive from NotifyPropertyChanged. A
 * property is named either by a lambda such as () => Name or by the calling member's name. The
 * public class only forwards to a NotifyPropertyChangedHelper: it creates that helper in
 * CreatePropertyChangedHelper and reads it back from the base class with a cast. The helper's
 * SetAndFirePropertyChanged overloads store a new value through a ref field and notify only when
 * the value really differs. They can then also notify up to three dependent properties. Raising
 * the event itself is left to the helper's base class.
 */
using System;
using System.Linq.Expressions;
using Peldevio.ApplicationFramework.Common.Utilities;
using PropertyChangeHelpers = Peldevio.ApplicationFramework.PropertyChangeHelpers;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Peldevio.ApplicationFramework.Common.Data
{
    [Serializable]
    public class NotifyPropertyChanged : NotifyPropertyChangedBase
    {
        public bool SetAndFirePropertyChanged<T>(Expression<Func<T>> propertyExpression, ref T oldValue, T newValue)
        {
            return NotifyPropertyChangedHelper.SetAndFirePropertyChanged<T>(propertyExpression, ref oldValue, newValue);
        }

        public void FirePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            NotifyPropertyChangedHelper.FirePropertyChanged<T>(propertyExpression);
        }

        /// <summary>
        /// The cast relies on the base helper being the instance that CreatePropertyChangedHelper
        /// below returns.
        /// </summary>
        private NotifyPropertyChangedHelper NotifyPropertyChangedHelper
        {
            get { return (NotifyPropertyChangedHelper)base.NotifyPropertyChangedHelper; }
        }

        /// <summary>
        /// Call this function to fire property changed event for property defined by the caller name.
        /// </summary>
        /// <example>
        /// <code>
        /// string someProperty;
        /// public string SomeProperty
        /// {
        ///     get => someProperty;
        ///     
        ///     set
        ///     {
        ///         someProperty = value;
        ///         FirePropertyChanged(); // fires property changed for the 'SomeProperty' property.
        ///     }
        /// }
        /// </code>
        /// </example>        
        public void FirePropertyChanged([CallerMemberName] string name = null)
        {
            // The compiler fills in name with the calling member's name, so a call from the setter
            // of SomeProperty gives "SomeProperty". An explicit argument replaces it.
            NotifyPropertyChangedHelper.FirePropertyChanged(name);
        }

        public void FirePropertiesChanged()
        {
            NotifyPropertyChangedHelper.FirePropertyChanged(string.Empty);
        }

        protected override PropertyChangeHelpers.NotifyPropertyChangedHelperBase CreatePropertyChangedHelper()
        {
            return new NotifyPropertyChangedHelper(this);
        }
    }

    public class NotifyPropertyChangedHelper : PropertyChangeHelpers.NotifyPropertyChangedHelperBase
    {
        public NotifyPropertyChangedHelper(object owner)
            : base(owner)
        {
        }

        public bool SetAndFirePropertyChanged<T>(Expression<Func<T>> propertyExpression, ref T oldValue, T newValue)
        {
            // The default equality comparer for T decides, so IEquatable or an Equals override is
            // used where present. For reference types without either, this is reference equality.
            // When the values are equal, the method returns false and leaves the field untouched.
            if (EqualityComparer<T>.Default.Equals(oldValue, newValue)) return false;

            // The field is assigned before the notification, so handlers that read it back already
            // see the new value.
            oldValue = newValue;
            FirePropertyChanged(propertyExpression);

            return true;
        }

        public bool SetAndFirePropertyChanged<T, TDependentProperty>(Expression<Func<T>> propertyExpression, ref T oldValue, T newValue, Expression<Func<TDependentProperty>> dependentPropertyExpression)
        {
            // A dependent property is notified only when the main value changed, and only after
            // the main property's own notification. For example, changing FirstName raises
            // FirstName and then the dependent FullName.
            if (SetAndFirePropertyChanged(propertyExpression, ref oldValue, newValue))
            {
                FirePropertyChanged(dependentPropertyExpression);

                return true;
            }

            return false;
        }

        public bool SetAndFirePropertyChanged<T, TFirstDependentProperty, TSecondDependentProperty>(Expression<Func<T>> propertyExpression, ref T oldValue, T newValue, Expression<Func<TFirstDependentProperty>> firstDependentPropertyExpression, Expression<Func<TSecondDependentProperty>> secondDependentPropertyExpression)
        {
            // Each larger overload builds on the one before it, so notifications follow argument
            // order: the main property, then the first, second and third dependent.
            if (SetAndFirePropertyChanged(propertyExpression, ref oldValue, newValue, firstDependentPropertyExpression))
            {
                FirePropertyChanged(secondDependentPropertyExpression);

                return true;
            }

            return false;
        }

        public bool SetAndFirePropertyChanged<T, TFirstDependentProperty, TSecondDependentProperty, TThirdDependentProperty>(Expression<Func<T>> propertyExpression, ref T oldValue, T newValue, Expression<Func<TFirstDependentProperty>> firstDependentPropertyExpression, Expression<Func<TSecondDependentProperty>> secondDependentPropertyExpression, Expression<Func<TThirdDependentProperty>> thirdDependentPropertyExpression)
        {
            if (SetAndFirePropertyChanged(propertyExpression, ref oldValue, newValue, firstDependentPropertyExpression, secondDependentPropertyExpression))
            {
                FirePropertyChanged(thirdDependentPropertyExpression);

                return true;
            }

            return false;
        }

        public void FirePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            // Only a lambda whose body is a member access, such as () => Name, yields a name. Any
            // other body, for example () => 5 or a method call, is skipped silently and nothing is
            // raised.
            if (propertyExpression.Body.NodeType != ExpressionType.MemberAccess)
            {
                return;
            }

            string propertyName = propertyExpression.GetPropertyName();
            
            FirePropertyChanged(propertyName);
        }
    }
}
