/*
 * Exposes the DotNetRemoting SyncServer under this namespace without adding any behaviour.
 */
namespace Peldevio.ApplicationFramework.Tools.Alarm.Remoting
{
    using DotNetRemoting;

    public class PeldevioSyncServer : DotNetRemoting.SyncServer
    {
        public PeldevioSyncServer()
        {
        }
    }
}
