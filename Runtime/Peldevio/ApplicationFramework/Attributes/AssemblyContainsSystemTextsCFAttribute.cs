using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Indiacates that assembly contains system texts.
    /// </summary>
    [AttributeUsage( AttributeTargets.Assembly )]
    public class AssemblyContainsSystemTextsCFAttribute : Attribute
    {
        /// <summary>
        /// Constructor of AssemblyContainsSystemTextsCFAttribute class.
        /// </summary>
        public AssemblyContainsSystemTextsCFAttribute()
        {
        }
    }
}
