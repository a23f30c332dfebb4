using System.Threading.Tasks;
using Opc.Ua;
using Peldevio.ApplicationFramework.Interfaces.OpcUaCommon;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.OpcUa;
using Peldevio.ApplicationFramework.Tools.OpcUaCommon;
using Xunit;

namespace Tests.IdeFeatures2
{
    /// <summary>
    /// The tag import's connection to an OPC UA server: a server that can't be reached (here no
    /// server answers: the stack stand-in has no transport) fails the connect with the import's
    /// "unable to connect, verify that..." message.
    /// </summary>
    public sealed class OpcUaServerConnectionTests
    {
        [Fact]
        public async Task ServerThatDoesNotAnswerFailsTheConnectWithWhatToVerify()
        {
            const string url = "opc.tcp://localhost:4840";
            using (var connection = new OpcUaServerConnection(string.Empty, string.Empty,
                       new OpcUaConnectionSecurityOptions(OpcUaMessageSecurityMode.None, null), null))
            {
                var failure = await Assert.ThrowsAsync<ServiceResultException>(() => connection.ConnectAsync(url));

                Assert.StartsWith(TextsIde.UnableToConnectTo, failure.Message);
                Assert.Contains(TextsIde.UrlIsValid, failure.Message);
            }
        }
    }
}
