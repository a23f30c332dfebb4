/*
 * Declares driver updates from a file or from the internet; the service is disposable.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IUpdateDriverService : IDisposable
    {
        void UpdateDriversFromFile();
        void UpdateDriversFromInternet();
    }
}
