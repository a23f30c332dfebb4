/*
 * Declares an attribute that holds a default value boxed as object, plus an optional Type that
 * only the two-argument constructor sets. Each one-argument overload just stores its argument, so
 * the overload the compiler picks decides the boxed type: 5 boxes an int and 5L boxes a long.
 * Equals compares values with the stored object's own Equals, and adds a Type check when this
 * instance has a Type.
 */
using System;

namespace Core.Component.Api.ComponentModel
{
    #region Using Statements

    #endregion

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PeldevioDefaultValueAttribute : Attribute
    {
        private readonly object m_Value;
        private readonly Type m_Type;

        public PeldevioDefaultValueAttribute(bool value)
        {
            m_Value = value;
        }

        public PeldevioDefaultValueAttribute(byte value)
        {
            m_Value = value;
        }

        public PeldevioDefaultValueAttribute(char value)
        {
            m_Value = value;
        }

        public PeldevioDefaultValueAttribute(double value)
        {
            m_Value = value;
        }

        public PeldevioDefaultValueAttribute(short value)
        {
            m_Value = value;
        }

        public PeldevioDefaultValueAttribute(int value)
        {
            m_Value = value;
        }

        public PeldevioDefaultValueAttribute(long value)
        {
            m_Value = value;
        }

        public PeldevioDefaultValueAttribute(object value)
        {
            m_Value = value;
        }

        public PeldevioDefaultValueAttribute(float value)
        {
            m_Value = value;
        }

        public PeldevioDefaultValueAttribute(string value)
        {
            m_Value = value;
        }

        /// <summary>
        /// The value stays a string, and nothing here converts it to the given type.
        /// </summary>
        public PeldevioDefaultValueAttribute(Type type, string value)
        {
            m_Value = value;
            m_Type = type;
        }

        public object Value
        {
            get { return m_Value; }
        }

        public Type Type
        {
            get { return m_Type; }
        }

        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }

            var a = obj as PeldevioDefaultValueAttribute;
            if (a == null)
            {
                return false;
            }
            // A boxed int 5 compared with a boxed long 5 is unequal, because Int32.Equals rejects
            // a long. Type is compared only when this instance has one. A null Value matches only
            // another null Value.
            if (Value != null)
            {
                bool equals = Value.Equals(a.Value);
                if (Type != null)
                {
                    equals &= Type.Equals(a.Type);
                }
                return equals;
            }
            return (a.Value == null);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
