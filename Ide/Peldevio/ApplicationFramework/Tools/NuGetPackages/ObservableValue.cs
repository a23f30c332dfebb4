/*
 * Holds a single value and notifies subscribers with the new and old values whenever the value
 * actually changes. Handler registration swaps the delegate with compare-exchange retries instead
 * of a lock. The read-only interface members forward to the public property and event, so both
 * views share one handler list.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using Peldevio.ApplicationFramework.Interfaces.NuGetPackages;

namespace Peldevio.ApplicationFramework.Tools.NuGetPackages
{
    public sealed class ObservableValue<T> : IReadOnlyObservableValue<T>
    {
        private T _value;
        private EventHandler<ValueChangedEventArgs<T>> _valueChanged;

        public ObservableValue()
        {
        }

        public ObservableValue(T value)
        {
            _value = value;
        }

        public T Value
        {
            get => _value;
            set
            {
                // object.Equals treats two nulls as equal, so assigning an equal value raises
                // nothing, while changing 5 to 7 raises args carrying 7 and 5.
                if (Equals(value, _value)) return;

                var oldValue = _value;
                _value = value;

                // The field is updated before the event is raised, so handlers that read Value see
                // the new value.
                _valueChanged?.Invoke(this, new ValueChangedEventArgs<T>(value, oldValue));
            }
        }

        public event EventHandler<ValueChangedEventArgs<T>> ValueChanged
        {
            add
            {
                EventHandler<ValueChangedEventArgs<T>> original;
                EventHandler<ValueChangedEventArgs<T>> observed = _valueChanged;

                // If another thread changed the delegate in the meantime, CompareExchange returns
                // that newer delegate and the loop retries by combining with it.
                do
                {
                    original = observed;
                    observed = Interlocked.CompareExchange(ref _valueChanged, original + value, original);
                } while (original != observed);
            }

            remove
            {
                EventHandler<ValueChangedEventArgs<T>> original;
                EventHandler<ValueChangedEventArgs<T>> observed = _valueChanged;

                do
                {
                    original = observed;
                    observed = Interlocked.CompareExchange(ref _valueChanged, original - value, original);
                } while (original != observed);
            }
        }

        public override string ToString()
        {
            return _value?.ToString();
        }

        T IReadOnlyObservableValue<T>.Value => Value;

        event EventHandler<ValueChangedEventArgs<T>> IReadOnlyObservableValue<T>.ValueChanged
        {
            add { ValueChanged += value; }
            remove { ValueChanged -= value; }
        }
    }
}
