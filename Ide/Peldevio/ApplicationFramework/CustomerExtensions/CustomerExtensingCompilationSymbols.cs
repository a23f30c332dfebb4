namespace Peldevio.ApplicationFramework.CustomerExtensions
{
    /// <summary>
    /// The compilation symbols the customer extensions are built with.
    /// </summary>
    internal static class CustomerExtensingCompilationSymbols
    {
        /// <summary>
        /// Whether the extensions were compiled as a development build (the DEVELOPMENT symbol).
        /// </summary>
        internal static bool IsDevelopment()
        {
#if DEVELOPMENT
            return true;
#else
            return false;
#endif
        }
    }
}
