/*
 * Declares a property-only attribute that holds one flag, AllowMerge, set by the constructor.
 * Equality is inherited from Attribute.
 */
using System;

namespace Core.Component.Api.ComponentModel
{
    #region Using Statements

    #endregion

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PeldevioMergablePropertyAttribute : Attribute
    {
        private readonly bool m_AllowMerge;

        public PeldevioMergablePropertyAttribute(bool allowMerge)
        {
            m_AllowMerge = allowMerge;
        }

        public bool AllowMerge
        {
            get { return m_AllowMerge; }
        }
    }
}
