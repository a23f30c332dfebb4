/*
 * Declares the naming limits a design name is checked against: two sets of reserved names and a
 * length check.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.Design
{
    public interface INamingConstraints
    {
        ISet<string> ReservedSystemNames { get; }
        ISet<string> ReservedApplicationNames { get; }
        /// <summary>
        /// All three arguments are lengths, so callers pass counts, not the name or path strings.
        /// </summary>
        bool IsNameLengthValid(int nameLength, int systemPathMaxLength, int systemFileExtensionsMaxLength);
    }
}
