/*
 * Checks an Active Directory setup in four stages and reports one result per stage: the domain can
 * be reached, credentials the user types in can bind to it, the user's entry can be found by
 * account name, and the groups holding that user can be listed. ValidateConfiguration chains the
 * stages and stops after the first failed one. The directory entry bound with the typed
 * credentials, the username and the user's distinguished name pass from each stage to the next.
 * The credential prompt runs only once the reachability result has been consumed.
 */
using Peldevio.ApplicationFramework.Interfaces.Security;
using System.Collections.Generic;
using System.DirectoryServices;
using Peldevio.ApplicationFramework.Tools.Security.Resources;
using Peldevio.ApplicationFramework.Tools.Security.ViewModels;
using System;
using System.DirectoryServices.ActiveDirectory;
using System.Security.Authentication;
using System.Text;
using Core.Api.Utilities;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.Security.Services
{
    internal class ActiveDirectoryConfigurationValidationService : IActiveDirectoryConfigurationValidationService
    {
        /// <summary>
        /// Resolved through Value only when the credential stage runs, so the prompt service is not
        /// obtained unless the domain was reachable.
        /// </summary>
        private readonly ILazy<IAskForCredentialsService> askForCredentialsService;
        private static readonly ILog LogObject = LogManager.GetLogger(typeof(ActiveDirectoryConfigurationValidationService));
        /// <summary>
        /// Matching rule placed between "member:" and ":=" in the group filter.
        /// </summary>
        private const string FindingNameLdapKey = "1.2.840.113556.1.4.1941";
        /// <summary>
        /// Only attribute loaded and read from each group result.
        /// </summary>
        private const string Name = "name";

        public ActiveDirectoryConfigurationValidationService(ILazy<IAskForCredentialsService> askForCredentialsService)
        {
            this.askForCredentialsService = askForCredentialsService;
        }

        /// <summary>
        /// Locating the domain is enough to prove reachability; the returned Domain is disposed at
        /// once.
        /// </summary>
        private static ConfigurationValidationResultViewModel ValidateReachabilityAndConnectionToDomainServer(IActiveDirectoryConfiguration configuration)
        {
            try
            {
                using var domain = Domain.GetDomain(new DirectoryContext(DirectoryContextType.Domain, configuration.Domain));
                return new ConfigurationValidationResultViewModel(true, DomainLoginTexts.ValidationConnectedDomainServer);
            }
            catch (Exception exception)
            {
                // An access or authentication refusal is taken to show the server was contacted,
                // so it counts as reachable; any other error fails the stage.
                if (exception is UnauthorizedAccessException || exception is AuthenticationException)
                    return new ConfigurationValidationResultViewModel(true, DomainLoginTexts.ValidationConnectedDomainServer);

                LogObject.Error("Failed to connect to domain: ", exception);
                return new ConfigurationValidationResultViewModel(false, DomainLoginTexts.ValidationFailedContactDomainServer);
            }
        }

        private (string username, DirectoryEntry directoryEntry, ConfigurationValidationResultViewModel validationResult) ValidateAndGetUsernameAndDirectoryEntry(string domain)
        {
            // A null username means the prompt was cancelled; validationResult then carries the
            // cancel message, which is passed on unchanged.
            var (username, password, validationResult) = AskCredentialsServiceAndGetCredentials();
            if (username == null)
                return (null, null, validationResult);

            // Creating the entry does not contact the server, so bad credentials would not surface
            // yet.
            var directoryEntry = new DirectoryEntry($"LDAP://{domain}", username, password);
            try
            {
                // Loading the property cache forces the bind, so a wrong password or unknown user
                // throws here and lands in the catch.
                directoryEntry.RefreshCache();

                return (username, directoryEntry, new ConfigurationValidationResultViewModel(true, DomainLoginTexts.ValidationCredentialsValid));
            }
            catch (Exception exception)
            {
                LogObject.Error( "Failed to check username and password: ", exception);
                return (null, null, new ConfigurationValidationResultViewModel(false, DomainLoginTexts.ValidationCredentialsInvalid));
            }
        }

        /// <summary>
        /// Despite its name, the first element returned is the user's distinguishedName, which
        /// ValidateGroups needs for the member clause.
        /// </summary>
        private static (string sid, ConfigurationValidationResultViewModel validationResult) ValidateSIDOfUser(string username, DirectoryEntry directoryEntry)
        {
            try
            {
                using var directorySearcher = new DirectorySearcher(directoryEntry);
                // Escaping keeps special characters literal, so a name such as "a*b" becomes
                // "a\2ab" and cannot match other accounts as a wildcard.
                directorySearcher.Filter = $"(SAMAccountName={EscapeLdapFilterValue(username)})";

                var result = directorySearcher.FindOne();
                // FindOne gives null when no entry matches, which is reported the same way as a
                // lookup error.
                if (result == null)
                    return (null, new ConfigurationValidationResultViewModel(false, string.Format(DomainLoginTexts.ValidationCouldNotGetUserFromDomain, username)));

                return (result.Properties["distinguishedName"][0].ToString(), new ConfigurationValidationResultViewModel(true, DomainLoginTexts.ValidationUserFoundInDomain));
            }
            catch (Exception exception)
            {
                LogObject.Error("Could not find entry with username in domain: ", exception);
                return (null, new ConfigurationValidationResultViewModel(false, string.Format(DomainLoginTexts.ValidationCouldNotGetUserFromDomain, username)));
            }
        }

        private static ConfigurationValidationResultViewModel ValidateGroups(string username, DirectoryEntry directoryEntry, string sid)
        {
            try
            {
                var groupNames = new List<string>();

                using var directorySearcher = new DirectorySearcher(directoryEntry);
                // The distinguished name from the user step is escaped the same way before it goes into the
                // member clause.
                directorySearcher.Filter = $"(&(objectCategory=group)(member:{FindingNameLdapKey}:={EscapeLdapFilterValue(sid)}))";
                directorySearcher.PropertiesToLoad.Add(Name);
                // The result collection is disposed when the method exits.
                using var searchResultCollection = directorySearcher.FindAll();

                foreach (SearchResult result in searchResultCollection)
                {
                    // Groups without a name value are left out of the list.
                    if (result.Properties.Contains(Name))
                        groupNames.Add((string) result.Properties[Name][0]);
                }

                // Names are joined one per line; a user in no groups still gets a valid result
                // with an empty list.
                return new ConfigurationValidationResultViewModel(true, string.Format(DomainLoginTexts.ValidationGroupsFoundForUserInDomain, string.Join("\n", groupNames)));
            }
            catch (Exception exception)
            {
                LogObject.Error("Could not find groups: ", exception);
                return new ConfigurationValidationResultViewModel(false, string.Format(DomainLoginTexts.ValidationFailedToGetGroupsForUser, username));
            }
        }

        /// <summary>
        /// Converts each filter-special character to a backslash and two hex digits, so "(x)"
        /// becomes "\28x\29". Each input character is handled once, so backslashes added here are
        /// never escaped again. Null comes back as null.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            if (value == null)
                return null;

            var builder = new StringBuilder();
            foreach (var character in value)
            {
                switch (character)
                {
                    case '\\':
                        builder.Append("\\5c");
                        break;
                    case '*':
                        builder.Append("\\2a");
                        break;
                    case '(':
                        builder.Append("\\28");
                        break;
                    case ')':
                        builder.Append("\\29");
                        break;
                    case '\0':
                        builder.Append("\\00");
                        break;
                    default:
                        builder.Append(character);
                        break;
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// A non-null username returns the typed pair with no result. Otherwise both values become
        /// null and a failed cancel result is returned.
        /// </summary>
        private (string username, string password, ConfigurationValidationResultViewModel validationResult) AskCredentialsServiceAndGetCredentials()
        {
            var (username, password) = askForCredentialsService.Value.AskForCredentials();
            return username != null
                ? (username, password, null)
                : (null, null, new ConfigurationValidationResultViewModel(false, DomainLoginTexts.ValidationUserCanceledLogin));
        }

        /// <summary>
        /// An iterator, so nothing runs until it is enumerated, and each stage runs only when the
        /// caller asks for the next result. The user and group stages reuse the entry bound in the
        /// credential stage.
        /// </summary>
        IEnumerable<ConfigurationValidationResultViewModel> IActiveDirectoryConfigurationValidationService.ValidateConfiguration(IActiveDirectoryConfiguration configuration)
        {
            var result = ValidateReachabilityAndConnectionToDomainServer(configuration);
            yield return result;
            if (!result.IsValid)
                yield break;

            var (username, directoryEntry, validationAndConnectionResult) = ValidateAndGetUsernameAndDirectoryEntry(configuration.Domain);
            yield return validationAndConnectionResult;
            if (!validationAndConnectionResult.IsValid)
                yield break;

            var (sid, userResult) = ValidateSIDOfUser(username, directoryEntry);
            yield return userResult;
            if (!userResult.IsValid)
                yield break;

            yield return ValidateGroups(username, directoryEntry, sid);
        }
    }
}
