/*
 * Declares an attribute that holds one flag and is compared and hashed by that flag.
 */
using System;

namespace Core.Component.Api.ComponentModel
{
    #region Using Statements

    #endregion

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PeldevioParenthesizePropertyNameAttribute : Attribute
    {
        private readonly bool m_NeedParenthesisValue;

        public PeldevioParenthesizePropertyNameAttribute(bool needParenthesis)
        {
            m_NeedParenthesisValue = needParenthesis;
        }

        public bool NeedParenthesis
        {
            get { return m_NeedParenthesisValue; }
        }

        /// <summary>
        /// This always returns false, so both true and false instances count as non-default.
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
            var a = obj as PeldevioParenthesizePropertyNameAttribute;
            return (a != null) && (NeedParenthesis == a.NeedParenthesis);
        }

        public override int GetHashCode()
        {
            // Boolean hashes are 1 for true and 0 for false, so equal flags give equal hashes, as
            // Equals requires.
            return m_NeedParenthesisValue.GetHashCode();
        }
    }
}
