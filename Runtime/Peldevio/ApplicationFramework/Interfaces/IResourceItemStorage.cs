/*
 * Reads resource items from a text reader and writes a sequence of them to a text writer.
 */
using System.Collections.Generic;
using System.IO;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IResourceItemStorage
    {
        IEnumerable<IResourceItem> Load(TextReader textReader);
        void Save(TextWriter textWriter, IEnumerable<IResourceItem> resourceItems);
    }
}
