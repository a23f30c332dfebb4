using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A symbol shown for an interval of a multi-symbol control.
    /// </summary>
    public interface IMultiSymbolItem : INotifyPropertyChanged
    {
        string SymbolName { get; set; }

        bool Transparent { get; set; }
    }
}
