using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A project item or designer whose files carry the project's file version (the security and multi-language designers and project items implement it).
    /// </summary>
    public interface IProjectFileVersionProvider
    {
        IList<string> GetVersionedFiles();
    }
}
