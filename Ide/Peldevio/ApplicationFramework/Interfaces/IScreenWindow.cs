/*
 * Declares a screen shown as a WPF window, joining the screen, instantiation and screen-signature
 * contracts with window state, background, a drawing canvas, and close and key events.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Peldevio.ApplicationFramework.SignatureInterfaces.Screen;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IScreenWindow :
        IScreen,
        IInstantiatable,
        IScreenSignature
    {
        #region Methods

        void NavigatedClose();

        #endregion

        Brush Background { get; set; }
        Canvas Canvas { get; }
        WindowState WindowState { get; set; }

        /// <summary>
        /// CancelEventArgs lets a handler set Cancel before the close goes ahead.
        /// </summary>
        event CancelEventHandler BeforeClosing;

        event EventHandler Closed;

        event System.Windows.Input.KeyEventHandler KeyUp;

        /// <summary>
        /// The screen's adapter, under the name the generated screen code uses for it.
        /// </summary>
        IScreenAdapter ScreenAdapter { get; }
    }
}
