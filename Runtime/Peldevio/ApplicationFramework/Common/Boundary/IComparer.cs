using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Boundary
{
    /// <summary>
    /// Interface that describes a "comparer" object
    /// </summary>
    /// <typeparam name="T">The object to compare</typeparam>
    public interface IComparer<T>
    {
        /// <summary>
        /// Does the actual compare operation on the object "value" with the member "Value" in this interface and returns true or false
        /// depending on the result.
        /// </summary>
        /// <param name="value">Object instance to compare</param>
        /// <param name="type">Type of compare operation</param>
        /// <returns>Returns true or false depending on compare</returns>
        bool Compare(T value, ComparerTypes type);
   
        /// <summary>
        /// Returns the value to compare
        /// </summary>
        object Value { get; }
    }
}
