/*
 * Disposable remote alarm server, set up with a port and a cap on distributed alarm events.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IRemoteAlarmServer : IDisposable
    {
        void Initialize(int serverPort, int maximumAlarmEventsToDistribute);
    }
}
