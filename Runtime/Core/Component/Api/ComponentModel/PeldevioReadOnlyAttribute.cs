/*
 * Declares an attribute that holds one read-only flag, plus a static false instance that
 * IsDefaultAttribute compares against.
 */
using System;

namespace Core.Component.Api.ComponentModel
{
    #region Using Statements

    #endregion

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PeldevioReadOnlyAttribute : Attribute
    {
        private readonly bool m_IsReadOnly;
        /// <summary>
        /// Not read-only is the default, so only PeldevioReadOnly(true) is reported as non-default.
        /// </summary>
        private static readonly PeldevioReadOnlyAttribute Default = new PeldevioReadOnlyAttribute(false);

        public PeldevioReadOnlyAttribute(bool isReadOnly)
        {
            m_IsReadOnly = isReadOnly;
        }

        public bool IsReadOnly
        {
            get { return m_IsReadOnly; }
        }

        public override bool IsDefaultAttribute()
        {
            // The flags are compared directly, so an instance built with false is default and one
            // built with true is not.
            return IsReadOnly == Default.IsReadOnly;
        }

        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }
            var a = obj as PeldevioReadOnlyAttribute;
            // Equality depends on the flag alone, so two separately created true instances are
            // equal.
            return (a != null) && (a.IsReadOnly == IsReadOnly);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
