/*
 * Controls the display backlight: turning it on, its timeout, automatic turn-off, staying on while
 * the notifier window shows, and brightness level, with events for on and off.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IBacklightController
    {
        event EventHandler BacklightTurnedOn;
        event EventHandler BacklightTurnedOff;
        void TurnBacklightOn();
        void SetBacklightTimout(double backlightTimeout);
        double GetBacklightTimout();
        void SetAutomaticallyTurnOfBacklight(bool enable);
        void SetKeepBacklightOnIfNotifierWindowIsVisible(bool enable);
        bool GetAutomaticallyTurnOfBacklight();
        bool GetKeepBacklightOnIfNotifierWindowIsVisible();
        void SetBacklightBrightLevel(int level);
        int GetBacklightBrightLevel();
    }
}
