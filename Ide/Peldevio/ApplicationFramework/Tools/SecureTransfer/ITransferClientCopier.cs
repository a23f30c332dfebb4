/*
 * Copies to a target path; the source path may be omitted.
 */
namespace Peldevio.ApplicationFramework.Tools.SecureTransfer
{
    public interface ITransferClientCopier
    {
        void Copy(string targetPath, string sourcePath = null);
    }
}
