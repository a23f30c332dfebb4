/*
 * Declares a class or interface attribute that names a designer type and its base type by string.
 * Several may be applied, and subclasses inherit them. TypeId is built from the base name and
 * decides which instances count as the same kind. Equals and GetHashCode compare both names.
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
    public sealed class PeldevioDesignerAttribute : Attribute
    {
        private string m_TypeId;

        public PeldevioDesignerAttribute(string designerTypeName, string designerBaseTypeName)
        {
            DesignerTypeName = designerTypeName;
            DesignerBaseTypeName = designerBaseTypeName;
        }

        public string DesignerBaseTypeName { get; private set; }

        public string DesignerTypeName { get; private set; }

        public override object TypeId
        {
            get
            {
                // TypeId is computed once and cached. For "Ns.Base, Asm" it yields this type's
                // full name followed by "Ns.Base", so attributes that differ only in the assembly
                // part share a TypeId. A null base name throws here.
                if (m_TypeId == null)
                {
                    string strTypeName = DesignerBaseTypeName;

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

        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }

            var a = obj as PeldevioDesignerAttribute;
            return (a != null)
                   && (a.DesignerBaseTypeName == DesignerBaseTypeName)
                   && (a.DesignerTypeName == DesignerTypeName);
        }

        public override int GetHashCode()
        {
            return (DesignerTypeName.GetHashCode() ^ DesignerBaseTypeName.GetHashCode());
        }
    }
}
