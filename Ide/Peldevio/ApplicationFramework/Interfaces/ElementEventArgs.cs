using System;
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Provides data for events that are based around a UI element.
    /// </summary>
    public class ElementEventArgs : EventArgs
    {
        /// <summary>
        /// Gets teh wpf element.
        /// </summary>
        public UIElement Element { get; private set; }

        /// <summary>
        /// Gets the screen Name.
        /// </summary>
        public string ScreenName { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementEventArgs" /> class.
        /// </summary>
        /// <param name="element">The WPF element.</param>
        /// <param name="screenName">Name of the screen.</param>
        public ElementEventArgs(UIElement element, string screenName)
        {
            // Neither the element nor the screen name is checked for null.
            Element = element;
            ScreenName = screenName;
        }
    }
}
