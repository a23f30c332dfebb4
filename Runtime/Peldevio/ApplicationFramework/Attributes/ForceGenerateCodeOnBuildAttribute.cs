using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Forces code to be generated every compile by GenerateCodeTask
    /// </summary>
    [AttributeUsage( AttributeTargets.Class, AllowMultiple = false )]
    public class ForceGenerateCodeOnBuildAttribute : Attribute
    {
        /// <summary>
        /// Constructor of ForceGenerateCodeOnBuildAttribute class.
        /// </summary>
        public ForceGenerateCodeOnBuildAttribute()
        {
        }
    }
}
