using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Attribute used in order to store information about any property supports multiple edit or not.
    /// </summary>
    [AttributeUsage( AttributeTargets.Property )]
    public class SupportMultiEditAttribute : Attribute
    {
        /// <summary>
        /// The false initializer is always overwritten by the constructor, which is the only way to
        /// set the value.
        /// </summary>
        private readonly bool m_SupportMultiEdit = false;

        /// <summary>
        /// Constructor of SupportMultiEditAttribute class.
        /// </summary>
        /// <param name="supportMultiEdit">Value indicating properties support multi edit or not. Default value is false.</param>
        public SupportMultiEditAttribute( bool supportMultiEdit )
        {
            // Multi-edit support is fixed when the attribute is declared and cannot be changed
            // afterwards.
            m_SupportMultiEdit = supportMultiEdit;
        }

        /// <summary>
        /// Gets a value indicating properties support multi edit or not.
        /// </summary>
        public bool SupportMultiEdit
        {
            get { return m_SupportMultiEdit; }
        }
    }
}
