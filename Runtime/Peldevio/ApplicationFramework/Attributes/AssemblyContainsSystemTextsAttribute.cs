using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Indiacates that assembly contains system texts.
    /// </summary>
    [AttributeUsage( AttributeTargets.Assembly )]
    public class AssemblyContainsSystemTextsAttribute : Attribute
    {
        /// <summary>
        /// Constructor of AssemblyContainsSystemTextsAttribute class.
        /// </summary>
        public AssemblyContainsSystemTextsAttribute()
        {
        }
    }
}
