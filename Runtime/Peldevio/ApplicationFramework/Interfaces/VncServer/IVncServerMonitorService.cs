/*
 * Watches a given process and raises an event carrying an int count when the number of remote
 * sessions changes.
 */
using System;
using System.Diagnostics;
using Core.Api.Event;

namespace Peldevio.ApplicationFramework.Interfaces.VncServer
{
    public interface IVncServerMonitorService
    {
        void StartMonitoring(Process process);

        void StopMonitoring();

        event EventHandler<EventArgs<int>> RemoteSessionCountChanged;
    }
}
