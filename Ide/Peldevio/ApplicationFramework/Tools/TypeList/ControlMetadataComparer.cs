/*
 * Treats two lazy exports as equal when their metadata names the same control type. A set or
 * Distinct using this comparer therefore keeps one entry per control type.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.TypeList
{
    public class ControlMetadataComparer : IEqualityComparer<Lazy<object, IControlMetadata>>
    {
        protected virtual bool Equals ( Lazy<object, IControlMetadata> x, Lazy<object, IControlMetadata> y )
        {
            // The reference check comes first and also makes two nulls equal.
            if (x == y)
                return true;
            return x != null && y != null && x.Metadata.ControlType == y.Metadata.ControlType;
        }

        protected virtual int GetHashCode ( Lazy<object, IControlMetadata> obj )
        {
            // Equal entries share a control type, so hashing that type keeps hashes consistent
            // with Equals; null hashes to 0.
            return obj != null ? obj.Metadata.ControlType.GetHashCode() : 0;
        }

        /// <summary>
        /// Forwards to the protected virtual, so subclasses can change the comparison.
        /// </summary>
        bool IEqualityComparer<Lazy<object, IControlMetadata>>.Equals ( Lazy<object, IControlMetadata> x, Lazy<object, IControlMetadata> y )
        {
            return this.Equals(x, y);
        }

        int IEqualityComparer<Lazy<object, IControlMetadata>>.GetHashCode ( Lazy<object, IControlMetadata> obj )
        {
            return this.GetHashCode(obj);
        }
    }
}
