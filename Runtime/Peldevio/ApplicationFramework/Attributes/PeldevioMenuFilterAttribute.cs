using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Specifies menu(s) to hide for control designer.
    /// </summary>
    [AttributeUsage( AttributeTargets.Class )]
    public class PeldevioMenuFilterAttribute : Attribute
    {
        private readonly string[] m_HiddenMenus;

        /// <summary>
        /// Constructs new PeldevioMenuFilterAttribute instance.
        /// </summary>
        /// <param name="hiddenMenus">List to specify hidden menu names.</param>
        public PeldevioMenuFilterAttribute( params string[] hiddenMenus )
        {
            // With no arguments params yields an empty array, so no menu is hidden; an explicit
            // null leaves the array null.
            m_HiddenMenus = hiddenMenus;
        }

        /// <summary>
        /// Gets hidden menus.
        /// </summary>
        public string[] HiddenMenus
        {
            get
            {
                // The internal array itself is returned, so changes by a caller affect later
                // IsMenuHidden results.
                return m_HiddenMenus;
            }
        }

        /// <summary>
        /// Determines if menu with menuName parameter should be hidden.
        /// </summary>
        /// <param name="menuName">Name of the menu.</param>
        /// <returns>True if menu is hidden; otherwise false.</returns>
        public bool IsMenuHidden( string menuName )
        {
            // A null array makes this loop throw NullReferenceException.
            foreach ( string hiddenMenu in m_HiddenMenus )
            {
                // The comparison is ordinal and case-sensitive, e.g. "Edit" does not hide "edit".
                if ( hiddenMenu == menuName )
                    return true;
            }

            return false;
        }
    }
}
