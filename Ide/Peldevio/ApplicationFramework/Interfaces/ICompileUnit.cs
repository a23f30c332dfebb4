using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A compile unit is a collection of files that defines a type (class/struct) which
    /// needs to be compiled before it can be used. Examples of a complile unit is a designer
    /// view and datablock. The designer view is defined by xaml, code behind, inf and resx file.
    /// The compile unit will produce a new file (maybe in memory) that generates a type that
    /// can be integrated with the rest of the application.
    /// The main responsibility of ICompileUnit is to Write the inf-file to the build folder.
    /// The CompileUnit has no knowledge on how this file looks related to the platform.
    /// </summary>
    public interface ICompileUnit
    {
        /// <summary>
        /// Returns the path of the file that was written, using a generator for the current target,
        /// since the unit itself does not know the platform's file format.
        /// </summary>
        string WriteCSharpCodeToFile(ICodeFileGenerator codeFileGenerator);
        /// <summary>
        /// Refreshes ReferencedAssemblies and type data before code is written.
        /// </summary>
        void UpdateTypeReferences();

        IEnumerable<IRemoteAssembly> ReferencedAssemblies { get; }
        string[] ResourceFiles { get; }
    }
}
