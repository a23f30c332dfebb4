using System.Linq;

namespace Core.Controls.Engine
{
    /// <summary>
    /// Provides a method to avoid the referenced assembly be removed from main
    /// this code must be called at least once to work
    /// </summary>
    public static class ReferenceEnforcer
    {
        /// <summary>
        /// Nothing runs here; the call itself is what keeps the reference.
        /// </summary>
        public static void EnforceAssemblyReference()
        {
        }
    }
}
