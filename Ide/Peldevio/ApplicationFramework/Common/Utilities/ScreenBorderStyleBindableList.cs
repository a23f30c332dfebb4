/*
 * Exposes every ScreenBorderStyle enum value as a list that can be bound to, for example as the
 * item source of a selector.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Implement ScreenBorderStyle Binding.
    /// </summary>
    public class ScreenBorderStyleBindableList
    {
        private readonly IList<ScreenBorderStyle> screenBorderStyleList;

        /// <summary>
        /// Construct ScreenBorderStyleBindableList
        /// </summary>
        public ScreenBorderStyleBindableList()
        {
            screenBorderStyleList = new List<ScreenBorderStyle>();
            // Enum.GetValues returns the values sorted by their underlying numbers, so the list
            // follows that order rather than declaration order.
            foreach (ScreenBorderStyle screenBorderStyle in Enum.GetValues(typeof(ScreenBorderStyle)))
            {
                screenBorderStyleList.Add(screenBorderStyle);
            }
        }

        /// <summary>
        /// List of scren border style.
        /// </summary>
        public IList<ScreenBorderStyle> ScreenBorderStyleList
        {
            // Returns the same mutable list each time, so an entry a caller adds or removes is
            // seen by every user of this instance.
            get { return screenBorderStyleList; }
        }
    }
}
