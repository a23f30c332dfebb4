// Stand-in for the panel's backlight driver (reached through a shared file mapping on the panel): this machine has no backlight, so the settings are kept here.
using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.BacklightFileMapping
{
    /// <summary>
    /// Holds the backlight settings the service gives it; turning the backlight on is reported to the
    /// listeners as the driver would report it.
    /// </summary>
    public class BacklightController : IBacklightController
    {
        private double backlightTimeout;
        private bool automaticallyTurnOffBacklight;
        private bool keepBacklightOnIfNotifierWindowIsVisible;
        private int brightLevel = 100;

        public event EventHandler BacklightTurnedOn;

        public event EventHandler BacklightTurnedOff;

        public void TurnBacklightOn()
        {
            BacklightTurnedOn?.Invoke(this, EventArgs.Empty);
        }

        public void SetBacklightTimout(double backlightTimeout)
        {
            this.backlightTimeout = backlightTimeout;
        }

        public double GetBacklightTimout()
        {
            return backlightTimeout;
        }

        public void SetAutomaticallyTurnOfBacklight(bool enable)
        {
            automaticallyTurnOffBacklight = enable;
        }

        public bool GetAutomaticallyTurnOfBacklight()
        {
            return automaticallyTurnOffBacklight;
        }

        public void SetKeepBacklightOnIfNotifierWindowIsVisible(bool enable)
        {
            keepBacklightOnIfNotifierWindowIsVisible = enable;
        }

        public bool GetKeepBacklightOnIfNotifierWindowIsVisible()
        {
            return keepBacklightOnIfNotifierWindowIsVisible;
        }

        public void SetBacklightBrightLevel(int level)
        {
            brightLevel = level;
        }

        public int GetBacklightBrightLevel()
        {
            return brightLevel;
        }
    }
}
