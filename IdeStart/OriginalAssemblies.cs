using System;
using System.Collections.Generic;
using System.Reflection;

namespace Peldevio.ApplicationFramework.IdeStart
{
    /// <summary>
    /// The parts name each other's types by their original assembly names ("…RootDesigner, ToolsIde",
    /// PropertyPage, type converter and editor names); this build joins the parts into Runtime and Ide,
    /// so each original name is answered with the built assembly that holds its types.
    /// </summary>
    public static class OriginalAssemblies
    {
        static readonly Dictionary<string, string> BuiltInto = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "ControlsIde", "Ide" }, { "ToolsIde", "Ide" }, { "CommonIde", "Ide" }, { "Tools", "Ide" },
            { "MacroExtensionsIde", "Ide" }, { "Controls", "Ide" },
            { "InterfacesCF", "Runtime" }, { "ControlsCF", "Runtime" }, { "ToolsCF", "Runtime" }, { "CoreCF.Api", "Runtime" },
        };

        public static void Register()
        {
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
                BuiltInto.TryGetValue(new AssemblyName(args.Name).Name, out var built) ? Assembly.Load(built) : null;
        }
    }
}
