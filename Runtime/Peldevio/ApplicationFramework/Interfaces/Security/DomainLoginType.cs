namespace Peldevio.ApplicationFramework.Interfaces.Security
{
    /// <summary>
    /// How users log in besides the project's own users.
    /// </summary>
    public enum DomainLoginType
    {
        /// <summary>
        /// Only the project's own users.
        /// </summary>
        None,

        /// <summary>
        /// Users of a Windows (Active Directory) domain.
        /// </summary>
        ActiveDirectory,

        /// <summary>
        /// Users of Microsoft Entra ID, through OpenID Connect.
        /// </summary>
        MicrosoftEntraID,

        /// <summary>
        /// Users of an Active Directory Federation Services server, through OpenID Connect.
        /// </summary>
        ADFS,

        /// <summary>
        /// The name the OpenID Connect login uses for <see cref="MicrosoftEntraID"/>.
        /// </summary>
        Entra = MicrosoftEntraID,

        /// <summary>
        /// The names the security tool uses: no domain login, and its two OpenID Connect providers.
        /// </summary>
        Forbidden = None,
        OidcEntraId = MicrosoftEntraID,
        OidcOkta = ADFS,

        /// <summary>
        /// The names the designer's login settings pages use.
        /// </summary>
        MicrosoftEntraId = MicrosoftEntraID,
        OpenIdConnect = MicrosoftEntraID,
        Adfs = ADFS,
    }
}
