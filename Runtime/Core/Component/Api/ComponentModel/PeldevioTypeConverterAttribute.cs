/*
 * Declares an attribute that names a type converter by string, and compares and hashes by that
 * name.
 */
using System;
using Core.Utilities.Assertion;

namespace Core.Component.Api.ComponentModel
{
    #region Using Statements

    #endregion

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PeldevioTypeConverterAttribute : Attribute
    {
        private readonly string m_ConverterTypeName;

        public PeldevioTypeConverterAttribute(string converterTypeName)
        {
            // The name is expected to be non-null, because GetHashCode calls a member on it.
            Assert.IsNotNull(converterTypeName, "The value cannot be null");

            m_ConverterTypeName = converterTypeName;
        }

        public string ConverterTypeName
        {
            get { return m_ConverterTypeName; }
        }

        public override bool Equals(object obj)
        {
            var a = obj as PeldevioTypeConverterAttribute;
            // The comparison is ordinal and case-sensitive. A null or differently typed obj fails
            // the cast and gives false.
            return (a != null) && (a.ConverterTypeName == m_ConverterTypeName);
        }

        public override int GetHashCode()
        {
            return m_ConverterTypeName.GetHashCode();
        }
    }
}
