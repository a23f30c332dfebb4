/*
 * Declares a class attribute that names one property by string. Equals compares that name with ==,
 * so two null names count as equal.
 */
using System;

namespace Core.Component.Api.ComponentModel
{
    #region Using Statements

    #endregion

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PeldevioDefaultPropertyAttribute : Attribute
    {
        private readonly string m_Name;

        public PeldevioDefaultPropertyAttribute(string name)
        {
            m_Name = name;
        }

        public string Name
        {
            get { return m_Name; }
        }

        /// <summary>
        /// No reference shortcut is needed, because a null or differently typed obj fails the cast
        /// and returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var a = obj as PeldevioDefaultPropertyAttribute;
            return (a != null) && (a.Name == Name);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
