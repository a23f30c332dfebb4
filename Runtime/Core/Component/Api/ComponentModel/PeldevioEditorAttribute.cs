/*
 * Declares an attribute that names an editor type and its base type by string. It is allowed on
 * any target, may be applied several times and is inherited. TypeId groups instances by the base
 * type name without its assembly part, while Equals requires both names to match.
 */
using System;

namespace Core.Component.Api.ComponentModel
{
    #region Using Statements

    #endregion

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class PeldevioEditorAttribute : Attribute
    {
        private readonly string m_EditorTypeName;
        private readonly string m_EditorBaseTypeName;
        private string m_TypeId;

        public PeldevioEditorAttribute(string editorTypeName, string editorBaseTypeName)
        {
            m_EditorTypeName = editorTypeName;
            m_EditorBaseTypeName = editorBaseTypeName;
        }

        public string EditorBaseTypeName
        {
            get { return m_EditorBaseTypeName; }
        }

        public string EditorTypeName
        {
            get { return m_EditorTypeName; }
        }

        public override object TypeId
        {
            get
            {
                // Computed once and cached. The assembly part after the first comma is dropped:
                // base "Ns.Editor, Asm" gives
                // "Core.Component.Api.ComponentModel.PeldevioEditorAttributeNs.Editor".
                if (m_TypeId == null)
                {
                    // A null base name makes IndexOf throw the first time TypeId is read.
                    string strTypeName = m_EditorBaseTypeName;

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

            var a = obj as PeldevioEditorAttribute;
            // This compares with ==, so null names on both sides match. Two attributes can share a
            // TypeId and still be unequal when their editor names differ.
            return (a != null)
                   && (a.m_EditorTypeName == m_EditorTypeName)
                   && (a.m_EditorBaseTypeName == m_EditorBaseTypeName);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
