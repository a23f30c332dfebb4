using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.Script.Validation
{
    /// <summary>
    /// Defines method for extracting referenced tags from script.
    /// </summary>
    public interface ITagsInScriptExtractor
    {
        /// <summary>
        /// Extracts referenced tags names.
        /// </summary>
        /// <param name="expressionName">The expression name, which value will be extracted.</param>
        /// <returns>Returns collection of referenced tags names.</returns>
        IEnumerable<string> ExtractReferencedTags(string expressionName);
    }
}
