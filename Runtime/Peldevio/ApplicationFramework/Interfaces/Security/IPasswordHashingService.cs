namespace Peldevio.ApplicationFramework.Interfaces.Security
{
    /// <summary>
    /// Hashes the users' passwords and checks a password against a stored hash.
    /// </summary>
    public interface IPasswordHashingService
    {
        byte[] HashPassword(string password);
        bool ValidatePassword(string password, byte[] storedHash);

        /// <summary>
        /// Whether the hash is of an older format that should be replaced at the next login.
        /// </summary>
        bool NeedsMigration(byte[] storedHash);

        /// <summary>
        /// A description of the hash's format, for the log.
        /// </summary>
        string GetHashFormat(byte[] storedHash);
    }
}
