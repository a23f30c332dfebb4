/*
 * Renames every file in a project's Symbols folder to an all lower-case name. Convert builds the
 * folder path from the project file's directory. The chain then returns early when the folder is
 * missing or holds no files. Otherwise each file is renamed in place. The boolean results report
 * whether anything was renamed, but Convert ignores them.
 */
using System.IO;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// This converter renames the project's symbol files to be lower case letters.
    /// </summary>
    internal class SymbolsConverter : IProjectConverter
    {
        private const string SymbolsFolderName = "Symbols";

        /// <inheritdoc />
        public void Convert(ProjectConversionContext context)
        {
            var projectDirectory = Path.GetDirectoryName(context.FilePath);
            // A failed rename throws out of this call, which stops the files that remain.
            ConvertSymbolExtensionsForFolder(projectDirectory);
        }

        private bool ConvertSymbolExtensionsForFolder(string folder)
        {
            var symbolsPath = GetSymbolsPath(folder);

            // Short-circuit && means a missing or empty folder is never enumerated for renaming.
            return IsSymbolsFolderValid(symbolsPath) && ConvertSymbolExtension(symbolsPath);
        }


        private string GetSymbolsPath(string folder)
        {
            return Path.Combine(folder, SymbolsFolderName);
        }


        private bool IsSymbolsFolderValid(string symbolsPath)
        {
            var storageFolder = new DirectoryInfo(symbolsPath);
            return storageFolder.Exists && storageFolder.GetFiles().Length > 0;
        }


        private bool ConvertSymbolExtension(string symbolsPath)
        {
            var result = false;
            var symbolsDirectoryInfo = new DirectoryInfo(symbolsPath);
            // Only files at the top level of Symbols are renamed, and subfolders are not entered.
            var symbols = symbolsDirectoryInfo.GetFiles();

            foreach (var symbol in symbols)
            {
                // The result becomes true if any single file was renamed.
                if (ConvertSymbol(symbol, symbolsPath))
                {
                    result = true;
                }
            }

            return result;
        }


        private bool ConvertSymbol(FileInfo symbol, string symbolsPath)
        {
            // ToLower uses the current culture. For example, "Pump.PNG" becomes "pump.png".
            var newName = symbol.Name.ToLower();
            if (symbol.Name == newName)
            {
                // Names already in lower case are not moved.
                return false;
            }
            var newPath = Path.Combine(symbolsPath, newName);
            // File.Move throws if a file with the target name already exists.
            File.Move(symbol.FullName, newPath);

            return true;
        }
    }
}
