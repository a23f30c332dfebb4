/*
 * Decides when two AssemblyName values denote the same assembly, for use as an IEqualityComparer
 * in hashed collections. Equality needs the same simple name, culture LCID and public key token
 * bytes, plus whatever CompareVersion accepts. GetHashCode mixes the same parts, and
 * ApplyVersionHash is paired with CompareVersion so a subclass can drop the version from both
 * together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Peldevio.ApplicationFramework.Common.Ide.AssemblyReference
{
    public class AssemblyNameComparer : IEqualityComparer<AssemblyName>
    {
        protected virtual bool Equals(AssemblyName x, AssemblyName y)
        {
            // Two nulls count as unequal, and so does a null against any name.
            if ((x == null) || (y == null))
            {
                return false;
            }

            if ((x.Name == y.Name) && (CompareVersion(x, y) == true) && (x.CultureInfo.LCID == y.CultureInfo.LCID))
            {
                // SequenceEqual compares token bytes in order; the arrays themselves would only
                // compare by reference.
                return x.GetPublicKeyToken().SequenceEqual(y.GetPublicKeyToken());
            }

            return false;
        }

        protected virtual int GetHashCode(AssemblyName assemblyName)
        {
            // Upper-casing gives names that differ only in case the same hash, while Equals still
            // compares names exactly.
            int hash = assemblyName.Name.ToUpper().GetHashCode();
            {
                // The token bytes become a dash-separated hex string, so their content rather than
                // the array reference feeds the hash.
                var publicKeyToken = BitConverter.ToString(assemblyName.GetPublicKeyToken());
                hash ^= publicKeyToken.GetHashCode();
            }

            hash ^= assemblyName.CultureInfo.LCID;
            ApplyVersionHash(assemblyName, ref hash);

            return hash;
        }

        protected virtual bool CompareVersion(AssemblyName x, AssemblyName y)
        {
            return x.Version == y.Version;
        }

        protected virtual void ApplyVersionHash(AssemblyName assemblyName, ref int hash)
        {
            hash ^= assemblyName.Version.ToString().GetHashCode();
        }

        /// <summary>
        /// The explicit interface members route through the protected virtual methods, so subclass
        /// overrides apply when a collection uses this comparer.
        /// </summary>
        bool IEqualityComparer<AssemblyName>.Equals(AssemblyName a, AssemblyName b)
        {
            return Equals(a, b);
        }

        int IEqualityComparer<AssemblyName>.GetHashCode(AssemblyName a)
        {
            return GetHashCode(a);
        }
    }
}
