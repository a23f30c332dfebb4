using System;
using Core.Api.DataSource;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Interface to access a Generic DataSourceObject with M3Adress
    /// </summary>
    public interface IValue
    {
        event EventHandler<ValueChangedEventArgs> ValueChange;

        /// <summary>
        /// Value is an object, so callers cast it to the type they expect.
        /// </summary>
        object Value { get; set; }
    }
}
