/*
 * Read-only settings for a transfer server: its port and application path.
 */
namespace Peldevio.ApplicationFramework.Common.Transfer
{
    public interface ITransferServerSettings
    {
        int Port { get; }
        string ApplicationPath { get; }
    }
}
