/*
 * Declares a closable host with settable content and BeginInit/EndInit batched initialization.
 */
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces.Alias
{
    public interface IScreenWindowHost : ISupportInitialize
    {
        void Close();
        object Content { get; set; }
    }
}
