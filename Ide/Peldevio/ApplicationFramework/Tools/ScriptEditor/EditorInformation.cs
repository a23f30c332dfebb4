// Stands in for the lookup of the import's hidden strings (ynj): their text is not in the sources, so each call hands back what it is given.
using System.Globalization;

namespace Peldevio.ApplicationFramework.Tools.ScriptEditor
{
    /// <summary>
    /// Resolves the hidden strings the designer import reads. No table is held: the given id comes back as text.
    /// </summary>
    internal static class EditorInformation
    {
        /// <summary>
        /// Returns the given id as text.
        /// </summary>
        public static string ynj(int id)
        {
            return id.ToString(CultureInfo.InvariantCulture);
        }
    }
}
