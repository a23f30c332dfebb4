namespace Core.Api.RuntimeRequirement
{
    /// <summary>A certificate the panel must create for the project, in the given store.</summary>
    public interface ICertificateSetting
    {
        string StoreName { get; }

        string FriendlyName { get; }

        string SubjectName { get; }

        string IssuerName { get; }
    }
}
