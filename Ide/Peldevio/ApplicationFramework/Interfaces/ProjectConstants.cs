namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Project file constants the project manager reads.
    /// </summary>
    public static class ProjectConstants
    {
        // The compressed project extension ZipFileExtensionService.CompressedFileExtension gives.
        public const string COMPRESSED_PROJECT_EXTENSION = ".cofz";

        public const string OLD_PROJECT_EXTENSION = "OLD_PROJECT_EXTENSION";

        // The transfer copier's client executable; no code shows its name.
        public const string X3ClientExeName = "X3ClientExeName";

        // The project folder the screen template merge takes screen groups from; no code shows its name.
        public const string DefaultFolder = "DefaultFolder";
    }
}
