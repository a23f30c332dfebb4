using System;

namespace Peldevio.ApplicationFramework.Interfaces.NuGetPackages
{
    /// <summary>
    /// A value that can be read and watched, but not set.
    /// </summary>
    public interface IReadOnlyObservableValue<T>
    {
        T Value { get; }

        /// <summary>
        /// Raised after the value changed.
        /// </summary>
        event EventHandler<ValueChangedEventArgs<T>> ValueChanged;
    }
}
