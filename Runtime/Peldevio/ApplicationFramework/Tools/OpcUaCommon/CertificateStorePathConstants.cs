/*
 * Certificate store paths under the current user for OPC UA clients and servers.
 */
namespace Peldevio.ApplicationFramework.Tools.OpcUaCommon
{
  public static class CertificateStorePathConstants
  {
    public const string ClientCertificateStorePath =
      "CurrentUser\\OS3_UA_MachineDefault_Client";

    public const string ServerCertificatesStorePath =
      "CurrentUser\\OS3_UA_MachineDefault_Servers";
  }
}
