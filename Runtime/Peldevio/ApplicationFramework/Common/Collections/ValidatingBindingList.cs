/*
 * Binding list that can veto changes to its items' properties. The constructor subscribes to
 * ItemsPropertyChanging. For each change, the handler asks PropertyValidator whether the new value
 * is valid for that item in this list. An invalid value cancels the change with reason Other.
 */
using Peldevio.ApplicationFramework.Common.GlobalDataCF;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Common.Collections
{
    public class ValidatingBindingList<T> : ExtendedBindingList<T> where T : class
    {
        private IPropertyValidator<T> _propertyValidator;

        public ValidatingBindingList(IPropertyValidator<T> propertyValidator)
        {
            PropertyValidator = propertyValidator;
            ItemsPropertyChanging += OnItemPropertyValidating;
        }

        public IPropertyValidator<T> PropertyValidator
        {
            get { return _propertyValidator; }
            // A validator assigned here is used from the next property change on.
            set { _propertyValidator = value; }
        }

        void OnItemPropertyValidating(object sender, PropertyChangingEventArgs args)
        {
            // Senders that are not of type T are ignored and their changes go ahead.
            var item = sender as T;
            if (item == null)
                return;

            if (!PropertyValidator.IsValid(item, args.PropertyName, args.NewValue, this))
            {
                args.Cancel = true;
                args.CancellationReason = CancellationReason.Other;
            }

        }
    }
}
