using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Gives the inherited property a different type of Editor.
    /// </summary>
    [AttributeUsage(   AttributeTargets.Property
                        | AttributeTargets.Method )]
    public sealed class PeldevioPropertyEditorAttribute : Attribute
    {
        private readonly string m_EditorTypeName;
        private readonly Type m_EditorType;

        /// <summary>
        /// Constructor of PeldevioPropertyEditorAttribute class.
        /// </summary>
        /// <param name="editorTypeName">Type name of the editor.</param>
        public PeldevioPropertyEditorAttribute( string editorTypeName )
        {
            // Only one of the two fields is set per instance; with a name, EditorType stays null.
            m_EditorTypeName = editorTypeName;
        }

        /// <summary>
        /// Constructor of PeldevioPropertyEditorAttribute class.
        /// </summary>
        /// <param name="editorType">Type of the editor.</param>
        public PeldevioPropertyEditorAttribute( Type editorType )
        {
            // With a type, EditorTypeName stays null, so readers must check both properties to
            // find the editor.
            m_EditorType = editorType;
        }

        /// <summary>
        /// Gets editor type name.
        /// </summary>
        public string EditorTypeName
        {
            get
            {
                return m_EditorTypeName;
            }
        }

        /// <summary>
        /// Gets editor's type.
        /// </summary>
        public Type EditorType
        {
            get
            {
                return m_EditorType;
            }
        }
    }
}
