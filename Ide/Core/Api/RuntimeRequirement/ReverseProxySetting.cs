namespace Core.Api.RuntimeRequirement
{
    /// <summary>An address the panel's web server forwards a path to.</summary>
    public sealed class ReverseProxySetting
    {
        public string Address { get; set; }

        public string Path { get; set; }

        public bool ProxyAuthentication { get; set; }
    }
}
