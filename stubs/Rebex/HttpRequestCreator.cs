// Stand-in for Rebex.Net.HttpRequestCreator: once registered, the https requests of this program ask its ValidatingCertificate handler whether to trust a server's certificate.
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Rebex.Security.Certificates;

namespace Rebex.Net
{
    public class SslCertificateValidationEventArgs : EventArgs
    {
        private bool accepted;

        public SslCertificateValidationEventArgs(string serverName, CertificateChain chain)
        {
            ServerName = serverName;
            CertificateChain = chain;
            foreach (Certificate certificate in chain)
            {
                Certificate = certificate;
                break;
            }
        }

        public string ServerName { get; private set; }

        /// <summary>The server's own (leaf) certificate.</summary>
        public Certificate Certificate { get; private set; }

        public CertificateChain CertificateChain { get; private set; }

        internal bool Accepted
        {
            get { return accepted; }
        }

        public void Accept()
        {
            accepted = true;
        }

        public void Reject()
        {
            accepted = false;
        }
    }

    /// <summary>The response type of Rebex's own HTTP client; here requests go through the framework's, so its responses are HttpWebResponse.</summary>
    public class HttpResponse : WebResponse
    {
        public HttpStatusCode StatusCode { get; protected set; }
    }

    public class HttpRequestCreator
    {
        public event EventHandler<SslCertificateValidationEventArgs> ValidatingCertificate;

        public void Register()
        {
            ServicePointManager.ServerCertificateValidationCallback = Validate;
        }

        private bool Validate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            EventHandler<SslCertificateValidationEventArgs> handler = ValidatingCertificate;
            if (handler == null || certificate == null)
                return errors == SslPolicyErrors.None;

            HttpWebRequest request = sender as HttpWebRequest;
            string serverName = request != null ? request.RequestUri.Host : null;
            SslCertificateValidationEventArgs args = new SslCertificateValidationEventArgs(serverName, new CertificateChain(new X509Certificate2(certificate), chain));
            handler(this, args);
            return args.Accepted;
        }
    }
}
