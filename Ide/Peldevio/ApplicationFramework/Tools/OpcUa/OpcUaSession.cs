using Opc.Ua.Client;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    /// <summary>
    /// The session the <see cref="OpcUaWrapper"/> calls go through.
    /// </summary>
    public class OpcUaSession
    {
        public OpcUaSession(ISession session)
        {
            Session = session;
        }

        public ISession Session { get; }
    }
}
