namespace Core.Api.RuntimeRequirement
{
    /// <summary>
    /// An OPC UA application certificate; key usage and extended key usage are lists separated
    /// by '|'.
    /// </summary>
    public sealed class CertificateSettingOpcUA : ICertificateSetting
    {
        public CertificateSettingOpcUA(string storeName, string friendlyName, string subjectName, string issuerName, string keyUsage, string extendedKeyUsage)
        {
            StoreName = storeName;
            FriendlyName = friendlyName;
            SubjectName = subjectName;
            IssuerName = issuerName;
            KeyUsage = keyUsage;
            ExtendedKeyUsage = extendedKeyUsage;
        }

        public string StoreName { get; }

        public string FriendlyName { get; }

        public string SubjectName { get; }

        public string IssuerName { get; }

        public string KeyUsage { get; }

        public string ExtendedKeyUsage { get; }
    }
}
