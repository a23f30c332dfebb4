using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The names already taken within one naming run (e.g. one import), each with optional metadata.
    /// </summary>
    public interface INamingContext : IDisposable
    {
        void AllocName<T>(string neededName, T metaData);

        void AllocName(string neededName);

        bool HasName(string neededName);

        T GetMetadata<T>(string neededName);
    }
}
