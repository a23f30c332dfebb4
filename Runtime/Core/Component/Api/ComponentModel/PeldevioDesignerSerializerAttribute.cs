/*
 * Declares a class or interface attribute that names a serializer type and its base type by
 * string. Several may be applied, and subclasses inherit them. Equality and hashing come from
 * Attribute, because this class does not override them.
 */
using System;

namespace Core.Component.Api.ComponentModel
{
    #region Using Statements

    #endregion

    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Interface,
        AllowMultiple = true,
        Inherited = true)]
    public sealed class PeldevioDesignerSerializerAttribute : Attribute
    {
        private readonly string m_SerializerTypeName;
        private readonly string m_SerializerBaseTypeName;
        private string m_TypeId;

        public PeldevioDesignerSerializerAttribute(string serializerTypeName, string serializerBaseTypeName)
        {
            m_SerializerTypeName = serializerTypeName;
            m_SerializerBaseTypeName = serializerBaseTypeName;
        }

        public string SerializerTypeName
        {
            get { return m_SerializerTypeName; }
        }

        public string SerializerBaseTypeName
        {
            get { return m_SerializerBaseTypeName; }
        }

        public override object TypeId
        {
            get
            {
                // TypeId is cached on first read, and text after the first comma is dropped. So
                // "Ns.Base, Asm" and "Ns.Base" both give this type's full name plus "Ns.Base". A
                // null base name throws here.
                if (m_TypeId == null)
                {
                    string strTypeName = SerializerBaseTypeName;

                    int pos = strTypeName.IndexOf(',');
                    if (pos != -1)
                    {
                        strTypeName = strTypeName.Substring(0, pos);
                    }
                    m_TypeId = GetType().FullName + strTypeName;
                }
                return m_TypeId;
            }
        }
    }
}
