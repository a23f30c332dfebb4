/*
 * Declares an attribute that holds a description string, plus a static Default instance that
 * IsDefaultAttribute uses as its reference.
 */
using System;

namespace Core.Component.Api.ComponentModel
{
    #region Using Statements

    #endregion

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PeldevioDescriptionAttribute : Attribute
    {
        private readonly string m_DescriptionValue;
        private static readonly PeldevioDescriptionAttribute Default = new PeldevioDescriptionAttribute(string.Empty);

        public PeldevioDescriptionAttribute(string description)
        {
            m_DescriptionValue = description;
        }

        public string Description
        {
            get { return m_DescriptionValue; }
        }

        /// <inheritdoc />
        public override bool IsDefaultAttribute()
        {
            // True only when this description equals Default's, using the Equals override below.
            return Equals(Default);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }
            var a = obj as PeldevioDescriptionAttribute;
            // This uses == on strings, so two null descriptions are equal here, although
            // GetHashCode throws on a null description.
            return (a != null) && (a.Description == Description);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return Description.GetHashCode();
        }
    }
}
