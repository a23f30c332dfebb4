/*
 * Key that pairs a Type with a property name and compares and hashes by value, so equal pairs act
 * as one dictionary key.
 */
using System;

namespace Peldevio.ApplicationFramework.Common.Data
{
    public class TypePropertyKey
    {
        private readonly Type m_Type;
        private readonly string m_PropertyName;

        protected bool Equals(TypePropertyKey other)
        {
            return Equals(Type, other.Type) && String.Equals(PropertyName, other.PropertyName);
        }

        public override int GetHashCode()
        {
            // Null parts count as 0, and multiplying the type hash by 397 before the XOR stops
            // equal part hashes from cancelling out.
            return ((Type != null ? Type.GetHashCode() : 0) * 397) ^ (PropertyName != null ? PropertyName.GetHashCode() : 0);
        }

        public Type Type { get { return m_Type; } }
        public string PropertyName { get { return m_PropertyName; } }
        public TypePropertyKey(Type type, string propertyName)
        {
            m_Type = type;
            m_PropertyName = propertyName;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;

            // Requires an exact runtime type match, so an instance of a derived key never equals a
            // base key.
            if (obj.GetType() != GetType()) return false;

            return Equals((TypePropertyKey) obj);
        }
    }
}
