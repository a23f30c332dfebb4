using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Defines the names of objects in a control template that are not directly rendered.
    /// </summary>
    [AttributeUsage( AttributeTargets.Class, AllowMultiple = true, Inherited = true )]
    public class NonRenderableTemplatePartAttribute : Attribute
    {
        /// <summary>
        /// Constructor of NonRenderableTemplatePartAttribute class.
        /// </summary>
        public NonRenderableTemplatePartAttribute() { }

        /// <summary>
        /// Constructor of NonRenderableTemplatePartAttribute class.
        /// </summary>
        /// <param name="name">Non renderable template's name.</param>
        public NonRenderableTemplatePartAttribute( string name )
        { m_Name = name; }

        /// <summary>
        /// Stays null when the parameterless constructor is used and Name is not set by a named
        /// argument.
        /// </summary>
        private string m_Name = null;

        /// <summary>
        /// Gets or sets non-renderable template's name.
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
    }
}
