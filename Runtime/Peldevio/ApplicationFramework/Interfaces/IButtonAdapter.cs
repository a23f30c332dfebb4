using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Defines a public interface for a symbol adapter that is a button.
    /// </summary>
    public interface IButtonAdapter : ITextControlAdapter, IColorControlAdapter
    {
        /// <summary>
        /// Event that is emitted when a button symbol is clicked on.
        /// </summary>
        event EventHandler Click;
    }
}
