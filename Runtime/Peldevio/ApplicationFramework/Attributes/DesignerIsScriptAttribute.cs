using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Indicates that the designer of the class is a script.
    /// </summary>
    [AttributeUsage( AttributeTargets.Class )]
    public class DesignerIsScriptAttribute : Attribute
    {
        /// <summary>
        /// Constructor DesignerIsScriptAttribute class.
        /// </summary>
        public DesignerIsScriptAttribute()
        {
        }
    }
}
