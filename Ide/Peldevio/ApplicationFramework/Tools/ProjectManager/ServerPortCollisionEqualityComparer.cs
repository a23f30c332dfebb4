using Core.Api.RuntimeRequirement;
namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    using System.Collections.Generic;
    using Peldevio.ApplicationFramework.Common.Utilities;

    /// <summary>
    /// This class handles equality comparison between server port requirements.
    /// </summary>
    internal class ServerPortCollisionEqualityComparer : IEqualityComparer<ServerPortRequirement>
    {
        /// <summary>
        /// Determines whether the specified <see cref="ServerPortRequirement"/> objects are equal.
        /// </summary>
        /// <param name="a">First server port requirement.</param>
        /// <param name="b">Second server port requirement.</param>
        /// <returns><c>true</c> if they are equal; otherwise <c>false</c>.</returns>
        bool IEqualityComparer<ServerPortRequirement>.Equals(ServerPortRequirement a, ServerPortRequirement b)
        {
            // Reference equality comes first, so two nulls or the same instance compare equal
            // before any field is read.
            if (object.ReferenceEquals(a, b))
            {
                return true;
            }

            // Exactly one side is null at this point; a null never equals a non-null requirement.
            if (a == null || b == null)
            {
                return false;
            }

            // A collision needs the same protocol and the same port; the same port under a
            // different protocol is not a collision.
            if (a.ProtocolType == b.ProtocolType)
            {
                return a.PortNumber == b.PortNumber;
            }

            return false;
        }

        /// <summary>
        /// Returns a hash code for the specified <see cref="ServerPortRequirement"/>.
        /// </summary>
        /// <param name="a">Server port requirement.</param>
        /// <returns>A hash code for the specified object.</returns>
        int IEqualityComparer<ServerPortRequirement>.GetHashCode(ServerPortRequirement a)
        {
            // Hashes the same two fields that Equals compares, so equal requirements share a hash
            // code. This dereferences the argument, so a null requirement is not handled here.
            return HashCodeHelper.GetHashCode(a.ProtocolType, a.PortNumber);
        }
    }
}
