/*
 * Sets up HTTPS support for the tool. It registers HttpsServiceCF as the IHttpsService and, only
 * on Windows CE, registers a Rebex HttpRequestCreator whose certificate check runs in
 * Rebex_ValidatingCertificate. During a TLS handshake that handler validates the server's
 * certificate chain against the requested server name, then accepts or rejects the connection.
 * When it rejects, LogCertificateSummary writes each certificate's common name, issuer, expiry,
 * thumbprint and hash to the log. ByteConvert and GetServerNameFromCertificate exist only to feed
 * those log lines.
 */
using System;
using System.Globalization;
using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Https;
using Rebex.Net;
using Rebex.Security.Certificates;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.Https
{
    /// <summary>
    /// HttpsToolCF
    /// </summary>
    public sealed class HttpsToolCF : ToolBase
    {
        /// <summary>
        /// Log
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(
            typeof(HttpsToolCF));

        /// <summary>
        /// RegisterServices
        /// </summary>
        protected override void RegisterServices()
        {
            base.RegisterServices();
            // Base services are registered first, then one HttpsServiceCF instance for
            // IHttpsService.
            this.RegisterService<IHttpsService>(new HttpsServiceCF());
        }

        /// <summary>
        /// Init
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // On every other platform no creator is registered, so requests keep their default
            // handling and this validation handler is never called.
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                HttpRequestCreator creator = new HttpRequestCreator();
                // The handler is attached before Register so that it is already in place once the
                // creator starts serving requests.
                creator.ValidatingCertificate += this.Rebex_ValidatingCertificate;

                creator.Register();
            }
        }

        private void Rebex_ValidatingCertificate(object sender,
            SslCertificateValidationEventArgs e)
        {
            string validationHostName = this.GetServerNameFromCertificate(
                e.Certificate);

            // The chain is checked against e.ServerName, the host being connected to, with no
            // extra options; validationHostName comes from the leaf's common name and is used only
            // in log text.
            var validateResult = e.CertificateChain.Validate(e.ServerName,
                ValidationOptions.None);
            if (validateResult.Valid)
            {
                log.Info("Server certificate chain of " + validationHostName +
                    " successfully validated.");
                // Accept lets the handshake continue; Reject below refuses the server's
                // certificate, so the request does not proceed over that connection.
                e.Accept();
                return;
            }
            else
            {
                log.Info($"Websocket(Class: {validationHostName}) excute wrong");
                this.LogCertificateSummary(e.CertificateChain);
                e.Reject();
                return;
            }
        }

        /// <summary>
        /// Loops over every certificate in the chain in enumeration order; commonName and certHash
        /// are overwritten on each pass and are only logged.
        /// </summary>
        private void LogCertificateSummary(CertificateChain chain)
        {
            log.Info("Certificate summary:");
            string commonName = null;
            string certHash = null;
            foreach (Certificate c in chain)
            {
                log.Info($"Thumbprint: {this.GetServerNameFromCertificate(c)}");
                log.Info($"CA: {c.GetIssuerName()}");
                log.Info($"Expiration datetime: {c.GetExpirationDate()}");
                // The Thumbprint hex string is parsed into bytes and then formatted back as
                // lowercase hex without dashes. For example, "AB12" becomes {0xAB, 0x12}, then
                // "AB-12", then "ab12".
                commonName = BitConverter.ToString(
                    ByteConvert(c.Thumbprint)).Replace(
                    "-", "").ToLower();
                log.Info($"Thumbprint: {commonName}");
                certHash = BitConverter.ToString(
                    c.GetCertHash()).Replace("-", "").ToLower();
                log.Info($"Hash: {certHash}");
                log.Info("No information.");
            }
        }

        /// <summary>
        /// Returns the certificate's common name, or a fixed placeholder text when the name is null
        /// or empty.
        /// </summary>
        private string GetServerNameFromCertificate(Certificate cert)
        {
            string certHash = cert.GetCommonName();
            if (!string.IsNullOrEmpty(certHash))
            {
                return certHash;
            }
            return "not in 'Level 0 (leaf)' certificate";
        }

        /// <summary>
        /// Turns a hex string into bytes, two characters per byte. For example, "0aFF" gives {0x0A,
        /// 0xFF} and "" gives an empty array. A string of odd length throws before any parsing.
        /// </summary>
        private static byte[] ByteConvert(string hex)
        {
            if (hex.Length % 2 != 0)
            {
                throw new ArgumentException(
                    "Hex string must contain an even number of digits: " + hex);
            }
            var bytes = new byte[hex.Length / 2];
            for (var i = 0; i < bytes.Length; i++)
            {
                var hexByte = hex.Substring(i * 2, 2);
                // Parsing uses the invariant culture with hex and surrounding-whitespace flags, so
                // a pair such as " A" parses as 0x0A; any other non-hex pair makes byte.Parse
                // throw.
                bytes[i] = byte.Parse(
                    hexByte,
                    NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowHexSpecifier,
                    CultureInfo.InvariantCulture);
            }

            return bytes;
        }
    }
}
