using System;
using Core.Controls.Api.Mappings;

namespace Peldevio.ApplicationFramework.Common
{
    /// <summary>
    /// Provides CF-Type based on the SourceObject.
    /// In case of circular reference, ensure that MappedCFType is not accessed in the constructor.
    /// </summary>
    public abstract class MappedCFTypeProvider<T> : IMappedCFTypeProvider where T : class, new()
    {
        protected readonly T SourceObject;

        protected MappedCFTypeProvider(T sourceObject)
        {
            SourceObject = sourceObject;
        }

        /// <summary>
        /// Exposes the protected type through the interface only, which keeps it off the public
        /// surface of derived classes.
        /// </summary>
        Type IMappedCFTypeProvider.MappedCFType => MappedCFType;

        protected abstract Type MappedCFType { get; }
    }
}
