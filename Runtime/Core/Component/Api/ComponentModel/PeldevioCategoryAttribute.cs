/*
 * Declares an attribute that carries a category string, with equality and the hash code based on
 * that string.
 */
using System;

namespace Core.Component.Api.ComponentModel
{
    #region Using Statements

    #endregion

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PeldevioCategoryAttribute : Attribute
    {
        private readonly string m_Category;
        private static readonly PeldevioCategoryAttribute Default = new PeldevioCategoryAttribute("Default");

        public PeldevioCategoryAttribute(string category)
        {
            m_Category = category;
        }

        public string Category
        {
            get { return m_Category; }
        }

        /// <summary>
        /// The comparison with the static instance's "Default" is ordinal and case-sensitive, so
        /// "Default" counts as default and "default" does not.
        /// </summary>
        public override bool IsDefaultAttribute()
        {
            return (Category.Equals(Default.Category));
        }

        /// <summary>
        /// A reference match returns early. Otherwise Category must equal the other category
        /// ordinally. A null Category throws here, in GetHashCode and in IsDefaultAttribute.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }

            var a = obj as PeldevioCategoryAttribute;
            return (a != null) && Category.Equals(a.Category);
        }

        public override int GetHashCode()
        {
            return Category.GetHashCode();
        }
    }
}
