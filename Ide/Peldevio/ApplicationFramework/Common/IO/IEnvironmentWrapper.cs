namespace Peldevio.ApplicationFramework.Common.IO
{
    /// <summary>
    /// Environment variables and registry wrapper, beside <see cref="IFileWrapper"/> and <see cref="IDirectoryWrapper"/>.
    /// </summary>
    public interface IEnvironmentWrapper
    {
        /// <summary>
        /// The value of a process environment variable, or null when it is not set.
        /// </summary>
        string GetEnvironmentVariable(string variable);

        /// <summary>
        /// The value named by the last segment of <paramref name="registryPath"/> (root key included,
        /// e.g. HKEY_LOCAL_MACHINE\SOFTWARE\...\Name), or null when the key or value is missing.
        /// </summary>
        object GetRegistryValue(string registryPath);

        /// <summary>
        /// True if the registry key <paramref name="registryPath"/> (root key included) exists.
        /// </summary>
        bool RegistryExists(string registryPath);
    }
}
