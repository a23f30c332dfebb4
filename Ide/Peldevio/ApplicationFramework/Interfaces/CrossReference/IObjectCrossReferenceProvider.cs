using System;

namespace Peldevio.ApplicationFramework.Interfaces.CrossReference
{
    /// <summary>
    /// The cross reference provider of the objects category: the data model types added here are
    /// searched by every finder it creates.
    /// </summary>
    public interface IObjectCrossReferenceProvider
    {
        void AddType(Type type);
    }
}
