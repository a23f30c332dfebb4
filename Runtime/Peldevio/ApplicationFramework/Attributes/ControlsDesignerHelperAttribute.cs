using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Indicates the controls designer type that should be used with the Object.
    /// </summary>
    [AttributeUsage( AttributeTargets.Class, Inherited = true )]
    public sealed class ControlsDesignerHelperAttribute : Attribute
    {
        private readonly string m_ControlsDesignerHelperName;
        
        /// <summary>
        /// Constructor of ControlsDesignerHelperAttribute class.
        /// </summary>
        /// <param name="controlsDesignerHelperName">Controls designer helper's name.</param>
        public ControlsDesignerHelperAttribute( string controlsDesignerHelperName )
        {
            // Only the name is stored; the type is resolved each time ControlsDesignerType is
            // read.
            m_ControlsDesignerHelperName = controlsDesignerHelperName;
        }

        /// <summary>
        /// Gets the controls designer helper's name.
        /// </summary>
        public string ControlsDesignerHelperName
        {
            get { return m_ControlsDesignerHelperName; }            
        }

        /// <summary>
        /// Gets the controls type.
        /// </summary>
        public Type ControlsDesignerType
        {
            // Type.GetType returns null when the name cannot be resolved from the calling or core
            // assembly, so callers must handle null; the lookup is not cached.
            get { return Type.GetType( m_ControlsDesignerHelperName ); }
        }
    }
}
