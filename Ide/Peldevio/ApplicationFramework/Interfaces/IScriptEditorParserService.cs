using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Rebuilds the script parser for a script owner after its script changes.
    /// </summary>
    public interface IScriptEditorParserService
    {
        void RefreshScriptParser(IScriptOwner scriptOwner, IComponent scriptParser);

        /// <summary>
        /// Raised when the project's resolved NuGet packages change (the parsers then know other types).
        /// </summary>
        event System.EventHandler ResolvedPackagesChanged;
    }
}
