// Stand-in for Rebex.Security.Certificates: a server's certificate and its chain, over the framework's X.509 classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace Rebex.Security.Certificates
{
    public enum ValidationOptions
    {
        None = 0,
    }

    public class ValidationResult
    {
        internal ValidationResult(bool valid)
        {
            Valid = valid;
        }

        public bool Valid { get; private set; }
    }

    public class Certificate
    {
        private readonly X509Certificate2 certificate;

        public Certificate(X509Certificate2 certificate)
        {
            this.certificate = certificate;
        }

        /// <summary>The SHA-1 thumbprint, in hexadecimal digits.</summary>
        public string Thumbprint
        {
            get { return certificate.Thumbprint; }
        }

        public string GetCommonName()
        {
            return certificate.GetNameInfo(X509NameType.SimpleName, false);
        }

        public string GetIssuerName()
        {
            return certificate.Issuer;
        }

        public DateTime GetExpirationDate()
        {
            return certificate.NotAfter;
        }

        public byte[] GetCertHash()
        {
            return certificate.GetCertHash();
        }

        internal X509Certificate2 Inner
        {
            get { return certificate; }
        }
    }

    public class CertificateChain : IEnumerable<Certificate>
    {
        private readonly List<Certificate> certificates = new List<Certificate>();

        public CertificateChain(X509Certificate2 leaf, X509Chain chain)
        {
            certificates.Add(new Certificate(leaf));
            if (chain != null)
            {
                for (int i = 1; i < chain.ChainElements.Count; i++)
                    certificates.Add(new Certificate(chain.ChainElements[i].Certificate));
            }
        }

        /// <summary>Valid when the chain of the leaf certificate builds to a trusted root and the leaf names the server.</summary>
        public ValidationResult Validate(string serverName, ValidationOptions options)
        {
            X509Certificate2 leaf = certificates[0].Inner;
            using (X509Chain chain = new X509Chain())
            {
                bool valid = chain.Build(leaf) && NamesServer(leaf, serverName);
                return new ValidationResult(valid);
            }
        }

        public IEnumerator<Certificate> GetEnumerator()
        {
            return certificates.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private static bool NamesServer(X509Certificate2 leaf, string serverName)
        {
            string name = leaf.GetNameInfo(X509NameType.DnsName, false);
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(serverName))
                return false;
            if (name.StartsWith("*.", StringComparison.Ordinal))
            {
                int dot = serverName.IndexOf('.');
                return dot > 0 && string.Equals(serverName.Substring(dot), name.Substring(1), StringComparison.OrdinalIgnoreCase);
            }
            return string.Equals(name, serverName, StringComparison.OrdinalIgnoreCase);
        }
    }
}
