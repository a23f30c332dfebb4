namespace Peldevio.ApplicationFramework.Resources.Texts
{
    /// <summary>
    /// Error texts the component library tool logs; no resource holds them, so each stands as its
    /// own name.
    /// </summary>
    internal static class Errors
    {
        internal static string Error_ImportUserLibraryFromPreviousVersion => nameof(Error_ImportUserLibraryFromPreviousVersion);
    }
}
