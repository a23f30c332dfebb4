using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Version related to current designer.
    /// </summary>
    public class PeldevioDesignerVersionAttribute : Attribute
    {
        /// <summary>
        /// Constructor of the <see cref="PeldevioDesignerVersionAttribute"/> class.
        /// </summary>
        /// <param name="version">Designer version in "Major.Minor.Build.Revision" format.</param>
        public PeldevioDesignerVersionAttribute( string version )
        {
            // Version parsing throws if the string is null, malformed or has fewer than two parts,
            // e.g. "3.1" parses but "3" does not.
            this.DesignerVersion = new Version( version );
        }

        /// <summary>
        /// Gets a value indicating the designer version information.
        /// </summary>
        public Version DesignerVersion { get; private set; }
    }
}
