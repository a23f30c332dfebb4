/*
 * Contract for handling untrusted certificates, resetting certificate state, and building the OPC
 * UA application configuration.
 */
using Opc.Ua;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient.CertificateHandling
{
  internal interface ICertificateStrategy
  {
    void HandleUntrustedCertificate();
    void ResetCertificateState();
    ApplicationConfiguration CreateApplicationConfiguration(ITelemetryContext telemetryContext);
  }
}
