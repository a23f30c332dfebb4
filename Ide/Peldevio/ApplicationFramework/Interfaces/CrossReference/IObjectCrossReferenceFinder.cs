using System;

namespace Peldevio.ApplicationFramework.Interfaces.CrossReference
{
    /// <summary>A finder of the objects category; it also reports the objects of the added types.</summary>
    public interface IObjectCrossReferenceFinder
    {
        void AddType(Type type);
    }
}
