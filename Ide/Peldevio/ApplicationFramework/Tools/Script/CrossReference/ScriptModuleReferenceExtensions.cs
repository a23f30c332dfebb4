using System;
using System.IO;

namespace Peldevio.ApplicationFramework.Tools.Script.CrossReference
{
    /// <summary>
    /// What the script module metadata finder reports of a script module: its handle and its script file.
    /// </summary>
    internal static class ScriptModuleReferenceExtensions
    {
        /// <summary>
        /// The name the script module is known by in the project (its script file's base name).
        /// </summary>
        internal static string ScriptModuleHandleId(this object scriptModule)
        {
            return ScriptFileHelper.GetScriptFileBaseName(scriptModule);
        }

        /// <summary>
        /// The script module's script file, relative to the project folder.
        /// </summary>
        internal static Uri ScriptModuleRelativeFileName(this object scriptModule, string projectFolderPath)
        {
            var folder = new Uri(Path.GetFullPath(projectFolderPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar);
            var file = new Uri(Path.Combine(folder.LocalPath, ScriptFileHelper.GetScriptFileName(scriptModule)));
            return folder.MakeRelativeUri(file);
        }
    }
}
