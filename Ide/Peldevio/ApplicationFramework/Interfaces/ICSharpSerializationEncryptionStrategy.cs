using System;
using System.Collections.Generic;
using System.Text;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract CSharpEncryptionStrategy and CSharpNonEncryptionStrategy implement; the members its callers use.
    /// </summary>
    public interface ICSharpSerializationEncryptionStrategy : IEncryptionStrategyBase
    {
        void SaveScriptFile(string csFilename, string fileContents);
        void SaveScriptFile(string csFilename, string fileContents, Encoding encoding);
        string LoadScriptFile(string csFilename);
        bool DoesScriptExist(string csFilename);
        void DeleteUnencryptedBuildFiles();
        void DecryptFilesForBuild(params string[] paths);
        DateTime GetScriptLastWriteTime(string csFilename);
        IEnumerable<string> GetScriptsFromDirectory(string directoryName);
    }
}
