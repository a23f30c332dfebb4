namespace Peldevio.ApplicationFramework.Tools.Database
{
    /// <summary>
    /// The folder names the database import/export service builds its paths from. No text table
    /// holds them: each stands as its own name.
    /// </summary>
    internal static class StringResources
    {
        public const string DataDirectory = nameof(DataDirectory);

        public const string AppDataName = nameof(AppDataName);
    }
}
