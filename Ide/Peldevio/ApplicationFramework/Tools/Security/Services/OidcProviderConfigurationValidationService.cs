/*
 * Checks an OIDC or ADFS login setup in three steps: it builds an MSAL public client from the
 * configuration, runs an interactive sign-in, and looks for the configured group claim in the
 * result. The caller's message collection is cleared first, and each step then adds a pass or fail
 * entry. The collection therefore ends as an ordered report that stops at the first failed step. A
 * second service shows a modal credentials dialog and returns the user name and password that were
 * entered.
 */
namespace Peldevio.ApplicationFramework.Tools.Security.Services;

using System;
using System.Collections.Generic;
using System.Windows;
using log4net;
using Microsoft.Identity.Client;
using Peldevio.ApplicationFramework.Interfaces.Security;
using SecurityTexts = Resources.DomainLoginTexts;
using Peldevio.ApplicationFramework.Tools.Security.ViewModels;
using Peldevio.ApplicationFramework.Tools.Security.Views;
using System.Security.Claims;
using System.Threading.Tasks;

internal sealed class OidcProviderConfigurationValidationService : IOidcProviderConfigurationValidationService
{
    private static readonly ILog Logger = LogManager.GetLogger(typeof(OidcProviderConfigurationValidationService));

    async Task IOidcProviderConfigurationValidationService.Validate(DomainLoginType loginType, IOidcProviderConfiguration configuration, ICollection<ConfigurationValidationResultViewModel> messageCollection)
    {
        messageCollection.Clear();

        IPublicClientApplication publicClientApplication;
        string[]                 scopes;

        try
        {
            // OpenIdConnect requests no scopes, while Adfs requests the single configured Scope;
            // any other login type returns with the collection left empty.
            switch (loginType)
            {
                case DomainLoginType.OpenIdConnect:
                    // Any exception while building is caught below and reported as a failed client
                    // creation.
                    publicClientApplication = PublicClientApplicationBuilder
                                              .Create(configuration.ClientID)
                                              .WithAuthority(configuration.AuthorityUri, true)
                                              .WithRedirectUri(configuration.RedirectUri)
                                              .Build();

                    scopes = Array.Empty<string>();
                    break;

                case DomainLoginType.Adfs:
                    publicClientApplication = PublicClientApplicationBuilder
                                              .Create(configuration.ClientID)
                                              .WithAdfsAuthority(configuration.AuthorityUri, true)
                                              .WithRedirectUri(configuration.RedirectUri)
                                              .Build();

                    scopes = new[] { configuration.Scope };
                    break;

                default:
                    return;
            }
        }
        catch (Exception exception)
        {
            Logger.Error("Creating public client application failed.", exception);
            messageCollection.Add(new(false, SecurityTexts.ValidationTestClientCreationFailed));
            return;
        }

        messageCollection.Add(new(true, SecurityTexts.ValidationTestClientCreated));

        try
        {
            // Opens the sign-in UI; a cancellation or any MSAL error falls into the catch and is
            // reported as a failed login.
            var authenticationResult = await publicClientApplication.AcquireTokenInteractive(scopes).ExecuteAsync();
            messageCollection.Add(new(true, SecurityTexts.ValidationLoginSucceeded));

            // Only the claim type is compared, not its value, and a missing claim adds a failing
            // entry after the login success entry.
            if (authenticationResult.ClaimsPrincipal.HasClaim(claim => claim.Type == configuration.GroupClaim))
            {
                messageCollection.Add(new(true, string.Format(SecurityTexts.ValidationDomainGroupClaimFound, configuration.GroupClaim)));
            }
            else
            {
                messageCollection.Add(new(false, string.Format(SecurityTexts.ValidationDomainGroupClaimNotFound, configuration.GroupClaim)));
            }
        }
        catch (Exception exception)
        {
            Logger.Error("Login failed.", exception);
            messageCollection.Add(new(false, SecurityTexts.ValidationLoginFailed));
        }
    }
}

internal class AskForCredentialsService : IAskForCredentialsService
{
    public (string userName, string password) AskForCredentials()
    {
        var credentialsDialog = new CredentialsDialog();
        credentialsDialog.MakeActiveWindowOwner();

        // ShowDialog returns a nullable bool, so a cancelled or closed dialog (false or null)
        // falls through to (null, null).
        if (credentialsDialog.ShowDialog() is true)
        {
            return (credentialsDialog.Username, credentialsDialog.Password);
        }

        return (null, null);
    }
}
