/*
 * Service form of the backlight controls, hidden from editor browsing, mirroring the controller's
 * on, timeout, auto-off, notifier and brightness members, adding a brightness-changed event and
 * the power LEDs, and exposing a settings dialog as a named action.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IBacklightService
    {
        /// <summary>
        /// The Action attribute publishes this method as an action with a display name, an image, a
        /// service reference type, key panel support, and headless support only for panels with a
        /// display.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Action(Name = "ShowBacklightSettings",
            ActionName = "Show Backlight Settings",
            Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/Backlight_32x32.png",
            ReferenceType = ReferenceType.Service,KeyPanelIsSupported = KeyPanelSupport.Supported,
            HeadlessIsSupported = HeadlessSupport.OnlyPanelsWithDisplay)]
        void ShowBacklightSettings();

        [EditorBrowsable(EditorBrowsableState.Never)]
        void TurnBacklightOn();
        
        [EditorBrowsable(EditorBrowsableState.Never)]
        void SetBacklightTimout(double backlightTimeout);
        
        [EditorBrowsable(EditorBrowsableState.Never)]
        double GetBacklightTimout();

        [EditorBrowsable(EditorBrowsableState.Never)]
        void SetAutomaticallyTurnOfBacklight(bool enable);

        [EditorBrowsable(EditorBrowsableState.Never)]
        void SetKeepBacklightOnIfNotifierWindowIsVisible(bool enable);

        [EditorBrowsable(EditorBrowsableState.Never)]
        bool GetAutomaticallyTurnOfBacklight();

        [EditorBrowsable(EditorBrowsableState.Never)]
        bool GetKeepBacklightOnIfNotifierWindowIsVisible();

        [EditorBrowsable(EditorBrowsableState.Never)]
        void SetBacklightBrightLevel(int level);

        [EditorBrowsable(EditorBrowsableState.Never)]
        int GetBacklightBrightLevel();

        [EditorBrowsable(EditorBrowsableState.Never)]
        event EventHandler BacklightTurnedOff;

        [EditorBrowsable(EditorBrowsableState.Never)]
        event EventHandler BacklightTurnedOn;

        /// <summary>
        /// Unlike IBacklightController, this service also signals brightness level changes.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        event EventHandler BacklightBrightLevelChanged;

        /// <summary>
        /// Gives access to the panel's power LEDs next to the backlight.
        /// </summary>
        IPowerLeds PowerLeds { get; }
    }
}
