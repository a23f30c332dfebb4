namespace Peldevio.ApplicationFramework.Tools.Transfer
{
    /// <summary>
    /// Defines operations for copying device file system.
    /// </summary>
    public interface ITransferClientCopier
    {
        /// <summary>
        /// Copies source to target.
        /// </summary>
        /// <param name="targetPath">Target device path.</param>
        /// <param name="sourcePath">Source local path.</param>
        void Copy(string targetPath, string sourcePath = null);
    }
}
