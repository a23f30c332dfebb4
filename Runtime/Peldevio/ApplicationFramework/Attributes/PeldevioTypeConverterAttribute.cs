/*
 * Tags any target with a converter type name, given as a string or taken from a Type's
 * assembly-qualified name; equality and hashing both use that stored name.
 */
using System;
using System.Linq;

namespace Peldevio.ApplicationFramework.Attributes
{
    [AttributeUsage(AttributeTargets.All)]
    public class PeldevioTypeConverterAttribute : Attribute
    {
        public PeldevioTypeConverterAttribute()
        {
            typeName = string.Empty;
        }

        public PeldevioTypeConverterAttribute(String typeName)
        {            
            typeName.ToUpper(System.Globalization.CultureInfo.InvariantCulture);            
            this.typeName = typeName;
        }

        public PeldevioTypeConverterAttribute(Type type)
        {
            // Throws NullReferenceException when type is null.
            typeName = type.AssemblyQualifiedName;
        }

        /// <summary>
        /// One attribute built from a Type equals another built from that Type's assembly-qualified
        /// name string.
        /// </summary>
        public override bool Equals(object obj)
        {
            PeldevioTypeConverterAttribute theOther = obj as PeldevioTypeConverterAttribute;

            if (theOther != null)
                return (theOther.ConverterTypeName == typeName);

            return false;
        }

        public override int GetHashCode()
        {
            return typeName.GetHashCode();
        }

        public string ConverterTypeName
        {
            get { return typeName; }
        }

        private String typeName;

    }
}
