using System.IO;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Compares two byte streams
    /// </summary>
    public interface IStreamComparer
    {
        /// <summary>
        /// Compares the specified streams and returns whether these streams contains the same byte values.
        /// </summary>
        /// <param name="firstStream">The first stream.</param>
        /// <param name="secondStream">The second stream.</param>
        /// <returns>
        ///    <c>true</c> if both given streams are equal; elsewise <c>false</c>.
        /// </returns>
        bool Compare(Stream firstStream, Stream secondStream);
    }
}
