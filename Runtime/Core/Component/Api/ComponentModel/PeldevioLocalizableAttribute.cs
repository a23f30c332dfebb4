/*
 * Declares an attribute that holds one localizable flag, with shared Yes and No instances for true
 * and false.
 */
using System;

namespace Core.Component.Api.ComponentModel
{
    #region Using Statements

    #endregion

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PeldevioLocalizableAttribute : Attribute
    {
        private readonly bool m_IsLocalizable;

        public PeldevioLocalizableAttribute(bool isLocalizable)
        {
            m_IsLocalizable = isLocalizable;
        }

        public bool IsLocalizable
        {
            get { return m_IsLocalizable; }
        }

        /// <summary>
        /// Equals is not overridden, so comparison falls back to Attribute's own field-based
        /// equality.
        /// </summary>
        public static readonly PeldevioLocalizableAttribute Yes = new PeldevioLocalizableAttribute(true);
        public static readonly PeldevioLocalizableAttribute No = new PeldevioLocalizableAttribute(false);
    }
}
