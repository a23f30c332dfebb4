using System;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.OpcUaClient;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.Tools
{
    /// <summary>
    /// The OPC UA client: its certificate stores, its reads and its logins.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class OpcUaClientTests : IDisposable
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly Assembly Runtime = typeof(DataSourceOpcUa).Assembly;

        /// <summary>A server's self-signed certificate (CN=OpcUaServer).</summary>
        private const string ServerCertificate =
            "MIICCjCCAXOgAwIBAgIUTq6JFRC+iGYzXOTOleV10VAKVo8wDQYJKoZIhvcNAQELBQAwFjEUMBIGA1UEAwwLT3BjVWFTZXJ2ZXIw"
            + "IBcNMjYxMjE3MTA1NjE4WhgPMjEyNjExMjMxMDU2MThaMBYxFDASBgNVBAMMC09wY1VhU2VydmVyMIGfMA0GCSqGSIb3DQEBAQUA"
            + "A4GNADCBiQKBgQC1UgZZwXflucSYA4Cw1BvzebXujDfxgr9monCh+JJrzeVcctDGTZd3xp91ziB8HILGCc+hMbpYqv8pNCISthLu"
            + "JUmNcHlIixSjngTy78EztuyHgl07ijF81GoadT28Vw3c5QApCYEMvEl3MIh1RuqSXtcdTb5DnCWWypacwAMcTwIDAQABo1MwUTAd"
            + "BgNVHQ4EFgQUCzsq6CuwOn/NK/ZjSCTZNogfuqwwHwYDVR0jBBgwFoAUCzsq6CuwOn/NK/ZjSCTZNogfuqwwDwYDVR0TAQH/BAUw"
            + "AwEB/zANBgkqhkiG9w0BAQsFAAOBgQBC8Jjx6o5/KaHji1kKwAB7dzAueDZB5GA+Xzc3eZM/H1UGJupTmvz7KLum1SNDcouWFi1/"
            + "wvFW2T/C6z5wsIMbl3h788mE7vhG3EKljq7eyjBBHKs06wpxu54Ze+rmAOp8brJh8OXLgF6a01Tl2GgnVcfIO5p2DpzIExbmkIXq"
            + "/Q==";

        public OpcUaClientTests()
        {
            ServiceContainerCF.Instance.Clear();
        }

        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
        }

        [Fact]
        public void CleanUpEmptiesTheStoreWhereTheStackKeepsRejectedCertificates()
        {
            // The stack opens the store path "CurrentUser\<name>" as the store <name> of the current user.
            const string rejectedStore = "OS3_UA_MachineDefault_Client_rejected";
            var certificate = new X509Certificate2(Convert.FromBase64String(ServerCertificate));

            using (var store = new X509Store(rejectedStore, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Add(certificate);
            }

            try
            {
                var type = Runtime.GetType("Peldevio.ApplicationFramework.Tools.OpcUaClient.CertificateHandling.DevModeCertificateStrategy");
                var strategy = Activator.CreateInstance(type, null, null, null);
                type.GetMethod("CleanUpRejectedCertificates").Invoke(strategy, null);

                using (var store = new X509Store(rejectedStore, StoreLocation.CurrentUser))
                {
                    store.Open(OpenFlags.ReadOnly);
                    Assert.Empty(store.Certificates.Find(X509FindType.FindByThumbprint, certificate.Thumbprint, false));
                }
            }
            finally
            {
                using (var store = new X509Store(rejectedStore, StoreLocation.CurrentUser))
                {
                    store.Open(OpenFlags.ReadWrite);
                    store.Remove(certificate);
                }
            }
        }

        [Fact]
        public void AFailedReadOfAnItemIssuesNoWriteAndReportsNoValue()
        {
            var writes = 0;
            var clientType = Runtime.GetType("Peldevio.ApplicationFramework.Tools.OpcUaClient.IOpcUaDaClientService");
            var doubleType = typeof(ServiceDouble<>).MakeGenericType(clientType);
            var client = Activator.CreateInstance(doubleType);
            var on = doubleType.GetMethod("On");
            on.Invoke(client, new object[] { "ReadAsync", (Func<object[], object>)(args => Task.FromResult((false, (object[])null, (bool[])null))) });
            on.Invoke(client, new object[] { "WriteAsync", (Func<object[], object>)(args => { writes++; return Task.FromResult((true, new bool[((int[])args[1]).Length])); }) });
            ServiceContainerCF.Instance.AddService(clientType, doubleType.GetProperty("Service").GetValue(client));
            ServiceContainerCF.Instance.AddService(typeof(IEncryptionService), new ServiceDouble<IEncryptionService>().Service);

            var source = new DataSourceOpcUa(new ServiceDouble<IDataSourceContainer>().Service, null);
            var read = ((IWriteQueueDataSourceAsync)source).ReadValueAsync(5).GetAwaiter().GetResult();

            Assert.False(read.Item1);
            Assert.Equal(0, writes);
        }

        [Fact]
        public void AConnectWithoutAUserNameDoesNotKeepTheLastUser()
        {
            var type = Runtime.GetType("Peldevio.ApplicationFramework.Tools.OpcUaClient.OpcUaConnection");
            var configuration = new Opc.Ua.ApplicationConfiguration { CertificateValidator = new Opc.Ua.CertificateValidator(null) };
            var connection = Activator.CreateInstance(type, configuration, null, null, null, null, null, null);
            var connect = type.GetMethod("ConnectAsync", Members, null,
                new[] { typeof(uint), typeof(string), typeof(string), typeof(string), typeof(uint), typeof(uint), typeof(double) }, null);
            var userIdentity = type.GetProperty("UserIdentity", Members);

            ((Task<int>)connect.Invoke(connection, new object[] { 1u, "opc.tcp://localhost:4840", "operator", "secret", 5u, 500u, 1000.0 })).Wait();
            var operatorIdentity = userIdentity.GetValue(connection);
            ((Task<int>)connect.Invoke(connection, new object[] { 1u, "opc.tcp://localhost:4840", null, null, 5u, 500u, 1000.0 })).Wait();

            Assert.NotSame(operatorIdentity, userIdentity.GetValue(connection));
        }
    }
}
