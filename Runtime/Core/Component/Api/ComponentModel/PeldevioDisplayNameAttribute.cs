/*
 * Declares an attribute that holds a display name and is compared and hashed by that string.
 */
using System;

namespace Core.Component.Api.ComponentModel
{
    #region Using Statements

    #endregion

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PeldevioDisplayNameAttribute : Attribute
    {
        private readonly string m_DisplayName;

        public PeldevioDisplayNameAttribute(string displayName)
        {
            m_DisplayName = displayName;
        }

        public string DisplayName
        {
            get { return m_DisplayName; }
        }

        /// <summary>
        /// Never reported as default, whatever the name is.
        /// </summary>
        public override bool IsDefaultAttribute()
        {
            return false;
        }

        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }
            var a = obj as PeldevioDisplayNameAttribute;
            // The comparison is ordinal and case-sensitive, so "Name" and "name" differ. A null
            // DisplayName throws here and in GetHashCode.
            return (a != null) && DisplayName.Equals(a.DisplayName);
        }

        public override int GetHashCode()
        {
            return DisplayName.GetHashCode();
        }
    }
}
