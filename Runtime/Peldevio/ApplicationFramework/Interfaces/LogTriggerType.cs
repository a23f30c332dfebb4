using System;
using Core.Component.Api.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    // Zusammenfassung:
    //     Die möglichen Ursachen für einen Logeintrag.
    [Flags]
    [PeldevioTypeConverter("Peldevio.ApplicationFramework.Tools.DataLogger.DataLogger, ToolsCF, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
    public enum LogTriggerType
    {
        // Zusammenfassung:
        //     Loggen der Daten basiert auf Objekt-Ereignis.
        LogDataOnObjectEvent = 0,
        //
        // Zusammenfassung:
        //     Loggen der Daten basiert auf einem Timer.
        LogDataOnTimerEvent = 1,

        // The same triggers under the names the data logger uses.
        Triggered = LogDataOnObjectEvent,
        Timed = LogDataOnTimerEvent,
        Interval = LogDataOnTimerEvent,
        LogWithInterval = LogDataOnTimerEvent,
        LogOnEvent = LogDataOnObjectEvent,
    }
}
