using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// An object that shows one of several symbols, chosen by value intervals.
    /// </summary>
    public interface IMultiSymbol : ISymbol
    {
        bool LockAspectRatio { get; set; }

        bool AutoSize { get; set; }

        /// <summary>
        /// The symbol intervals (<see cref="IInterval{T}"/> of <see cref="IMultiSymbolItem"/>).
        /// </summary>
        IBindingList SymbolIntervals { get; }

        /// <summary>
        /// Adds a symbol by name and returns its item.
        /// </summary>
        IMultiSymbolItem AddSymbol(string item);

        void AddSymbol(IInterval<IMultiSymbolItem> item);

        void RemoveSymbol(int index);

        void SetSymbolIntervals(IBindingList items);

        /// <summary>
        /// Shows the symbol of the interval at <paramref name="value"/>.
        /// </summary>
        void SetCurrentSymbolItem(int value);
    }
}
