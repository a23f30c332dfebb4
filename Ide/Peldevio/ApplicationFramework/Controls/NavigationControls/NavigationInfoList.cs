/*
 * Gives navigation entries a BindingList of INavigationInfo items, so list changes and item
 * property changes can be observed through the standard binding events.
 */
using System.ComponentModel;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common;

namespace Peldevio.ApplicationFramework.Controls.NavigationControls
{
    public class NavigationInfoList : BindingList<INavigationInfo>
    {

        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        public NavigationInfoList()
        {
        }
        #endregion
    }
}
