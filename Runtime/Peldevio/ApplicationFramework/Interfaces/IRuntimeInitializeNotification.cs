/*
 * Adds two more events to the standard init notification: one for instances being created and one
 * for running.
 */
using System;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IRuntimeInitializeNotification : ISupportInitializeNotification
    {
        event EventHandler IntancesCreated;
        event EventHandler Ran;
    }
}
