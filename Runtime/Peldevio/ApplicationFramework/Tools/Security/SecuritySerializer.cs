/*
 * Reads and writes a project's security settings as XML: users, security groups, domain-login
 * provider settings and password policy. Load resolves the file, falling back to a second path and
 * copying it back to the first, then hands the root element to LoadXElement. LoadXElement uses the
 * SchemaVersion attribute to choose between the legacy user-only layout and the current layout,
 * which fills the users, groups, domain-login configuration and security manager. Save builds the
 * current layout, stamped with the executing assembly version. Most optional values are written
 * only when they differ from the default that the matching load step assumes, so a save followed
 * by a load gives the same values back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Security;
using Peldevio.ApplicationFramework.Common.Serialization;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Security;
using Peldevio.ApplicationFramework.Resources.Texts;
using log4net;
using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    public class SecuritySerializer
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(SecuritySerializer));

        /// <summary>
        /// Names of the XML elements and attributes that make up the file; the load and save paths
        /// must use the same names for a saved file to read back.
        /// </summary>
        public const string SecurityRoot = "Security";

        public const string SecurityUsers = "SecurityUsers";

        public const string User = "User";

        public const string SecurityGroupsConstant = "SecurityGroups";

        public const string Group = "Group";

        public const string IDAttribute = "ID";

        public const string NameAttribute = "Name";

        public const string DomainGroupsElement = "DomainGroups";

        public const string DomainGroupElement = "DomainGroup";

        public const string UserNameElement = "Username";

        public const string GroupsElement = "Groups";

        public const string DescriptionElement = "Description";

        public const string ProjectGuidAttribute = "ProjectGuid";

        public const string DomainLoginElement = "DomainLogin";

        public const string DomainLoginTypeAttribute = "DomainLoginType";

        public const string MicrosoftEntraIDElement = "MicrosoftEntraID";
        public const string AdfsElement = "Adfs";
        public const string ActiveDirectoryElement = "ActiveDirectory";

        public const string LocalUsersEnabledAttribute = "LocalUsersEnabled";

        public const string DomainAttribute = "Domain";
        public const string AuthorityAttribute = "Authority";
        public const string ClientIdAttribute = "ClientId";

        public const string RedirectAttribute = "Redirect";

        public const string GroupClaimAttribute = "GroupClaim";

        public const string ScopeAttribute = "Scope";

        /// <summary>
        /// Boolean attribute on a group element, written only when true and read through
        /// AttributeOrDefault.
        /// </summary>
        private const string InvisibleInRuntime = "InvisibleInRuntime";

        /// <summary>
        /// Root attribute whose presence and non-empty value mark the current layout; without it
        /// the file is read as legacy.
        /// </summary>
        private const string SchemaVersion = "SchemaVersion";

        private const string PasswordHash = "PasswordHash";

        private const string IsErasable = "IsErasable";

        private const string IsPublic = "IsPublic";

        private const string FailedLoginAttempts = "FailedLoginAttempts";

        private const string LastFailedLoginAttempt = "LastFailedLoginAttempt";

        private const string IsLocked = "IsLocked";

        private const string IsEmergencyUser = "IsEmergencyUser";

        private const string EnforcePasswordPolicy = "EnforcePasswordPolicy";

        private const string MinimumPasswordLength = "MinimumPasswordLength";

        private const string LoginAttemptLimitEnabled = "LoginAttemptLimitEnabled";

        private const string PasswordHistoryCount = "PasswordHistoryCount";

        private const string PasswordHistory = "PasswordHistory";

        private const string Hash = "Hash";

        private const string PasswordLastChanged = "PasswordLastChanged";

        private const string Password = "Password";

        private const string PasswordExpirationDays = "PasswordExpirationDays";

        private const string PasswordExpirationWarningDays = "PasswordExpirationWarningDays";

        /// <summary>
        /// Taken once from the factory in the constructor and used for every read and write of the
        /// file.
        /// </summary>
        private readonly IRunTimeXmlSerializationWrapper xmlSerializer;
        /// <summary>
        /// Lazy, so the encryption service is resolved only when a domain-login provider setting is
        /// encoded or decoded.
        /// </summary>
        private readonly ILazy<IEncryptionService> encryptionService;

        /// <summary>
        /// Replaced with a new notification each time the primary security file cannot be read.
        /// </summary>
        private NotificationLogic projectConversionNotification;

        /// <summary>
        /// Resolves both dependencies from the global service container.
        /// </summary>
        public SecuritySerializer()
            : this(
                ServiceContainerCF.GetService<IRunTimeXmlSerializerFactory>(),
                ServiceContainerCF.GetServiceLazy<IEncryptionService>())
        {
        }

        public SecuritySerializer(IRunTimeXmlSerializerFactory runTimeXmlSerializerFactory, ILazy<IEncryptionService> encryptionService)
        {
            this.xmlSerializer = runTimeXmlSerializerFactory.GetSerializer();
            this.encryptionService = encryptionService;
        }

        public virtual SecurityLoadResult Load(
            string xmlFilePath,
            IDomainLoginConfiguration domainLoginConfiguration,
            ISecurityManager securityManager)
        {
            // The fallback path swaps the ".neodwres" part of the path for ".neosecurity", so
            // "a.neodwres" falls back to "a.neosecurity"; a path without that text falls back to
            // itself.
            var securityDocument = this.LoadXmlDocumentOutOfXmlFile(
                xmlFilePath,
                xmlFilePath.Replace(".neodwres", ".neosecurity"));
            return this.LoadXElement(securityDocument, domainLoginConfiguration, securityManager);
        }

        public virtual SecurityLoadResult LoadXElement(
            XElement xmlDocument,
            IDomainLoginConfiguration domainLoginConfiguration,
            ISecurityManager securityManager)
        {
            // Files written by Save always carry this attribute, so only files without it, or with
            // an empty value, take the legacy branch.
            var schemaAttribute = xmlDocument.Attribute(SchemaVersion);

            if ((schemaAttribute == null) || string.IsNullOrEmpty(schemaAttribute.Value))
            {
                // The legacy layout holds only users, so groups are empty and the domain-login
                // configuration and security manager keep their current values.
                return new SecurityLoadResult { Users = this.LoadUsersLegacy(xmlDocument), Groups = new List<ISecurityGroup>() };
            }
            else
            {
                var result = new SecurityLoadResult();

                result.Users = this.LoadUsers(xmlDocument);
                // The steps are independent: users, groups, domain login and password policy each
                // read their own part of the root.
                result.Groups = LoadSecurityGroups(xmlDocument);
                this.LoadDomainLogin(domainLoginConfiguration, xmlDocument);
                this.LoadPasswordPolicy(xmlDocument, securityManager);

                return result;
            }
        }

        /// <summary>
        /// domainLoginConfiguration must not be null, because SaveDomainLogin reads its properties
        /// directly; securityManager may be null, and then no password-policy elements are written
        /// and loading keeps the manager's own values.
        /// </summary>
        public virtual void Save(string xmlFilePath, IList<ISecurityUser> users, IList<ISecurityGroup> groups, IDomainLoginConfiguration domainLoginConfiguration, ISecurityManager securityManager = null)
        {
            var rootElement = new XElement(SecurityRoot);

            // Writing the version guarantees that LoadXElement treats this file as the current
            // layout.
            rootElement.Add(new XAttribute(SchemaVersion, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()));

            if (securityManager is not null)
            {
                // bool.ToString gives "True" or "False", which bool.Parse in LoadPasswordPolicy
                // accepts.
                rootElement.Add(new XElement(EnforcePasswordPolicy, securityManager.EnforcePasswordPolicy.ToString()));
                rootElement.Add(new XElement(MinimumPasswordLength, securityManager.MinimumPasswordLength.ToString()));
                rootElement.Add(new XElement(LoginAttemptLimitEnabled, securityManager.LoginAttemptLimitEnabled.ToString()));
                rootElement.Add(new XElement(PasswordHistoryCount, securityManager.PasswordHistoryCount.ToString()));
                rootElement.Add(new XElement("PasswordExpirationDays", securityManager.PasswordExpirationDays.ToString()));
                rootElement.Add(new XElement("PasswordExpirationWarningDays", securityManager.PasswordExpirationWarningDays.ToString()));
            }

            // Child order is policy elements, then groups, then users, then domain login; loading
            // looks elements up by name, so the order matters only to readers of the file.
            var securityGroupsElmnt = new XElement(SecurityGroupsConstant);

            var securityUsersElmnt = new XElement(SecurityUsers);

            rootElement.Add(securityGroupsElmnt);
            rootElement.Add(securityUsersElmnt);

            var saveDomainLoginElmnt = this.SaveDomainLogin(domainLoginConfiguration);

            rootElement.Add(saveDomainLoginElmnt);

            this.SaveSecurityGroups(groups, securityGroupsElmnt);

            SaveUsers(users, securityUsersElmnt);

            var xmlDocument = new XDocument(rootElement);

            this.xmlSerializer.Serialize(xmlDocument, xmlFilePath);
        }

        /// <summary>
        /// Each Group element needs a Group attribute holding a SecurityGroups name (case is
        /// ignored) and a Name attribute; a missing Name makes Value throw. DomainGroups collects
        /// the text of every child of the DomainGroups element whatever its name, and gives an
        /// empty array when that element is absent.
        /// </summary>
        private static IList<ISecurityGroup> LoadSecurityGroups(XElement element) =>
            element.Elements(SecurityGroupsConstant)
                .Elements(Group)
                .Select(
                    group => new SecurityGroup
                                 {
                                     Group =
                                         (SecurityGroups)Enum.Parse(typeof(SecurityGroups), group.Attribute("Group").Value, true),
                                     GroupName = group.Attribute(NameAttribute).Value,
                                     UsersInvisibleInRuntime = AttributeOrDefault<bool>(group),
                                     ProjectGuid = AttributeOrProjectGuid(group),
                                     IsPublic = AttributeOrDefaultBool(group),
                                     DomainGroups = group.Element(DomainGroupsElement)?.Elements().Select(e => e.Value).ToArray()
                                                    ?? Array.Empty<string>()
                                 } as ISecurityGroup).ToList();

        /// <summary>
        /// Always reads the InvisibleInRuntime attribute whatever T is; when it is missing, returns
        /// default(T), which is false for bool.
        /// </summary>
        private static T AttributeOrDefault<T>(XElement element)
        {
            var attribute = element.Attribute(InvisibleInRuntime);
            if (attribute == null)
            {
                return default;
            }

            return (T)Convert.ChangeType(attribute.Value, typeof(T), CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Missing IsPublic means public, matching the group Save, which writes the attribute only
        /// when the value is false.
        /// </summary>
        private static bool AttributeOrDefaultBool(XElement element)
        {
            var attribute = element.Attribute(IsPublic);
            if (attribute == null)
            {
                return true;
            }

            return Convert.ToBoolean(attribute.Value);
        }

        /// <summary>
        /// A missing ProjectGuid attribute yields Guid.Empty; a present one must be a parseable
        /// GUID or the Guid constructor throws.
        /// </summary>
        private static Guid AttributeOrProjectGuid(XElement element)
        {
            var attribute = element.Attribute(ProjectGuidAttribute);
            if (attribute == null)
            {
                return default(Guid);
            }

            return new Guid(attribute.Value);
        }

        /// <summary>
        /// Shows a high-severity warning that names only the file, not its folder, when the primary
        /// security file could not be read and the fallback is used.
        /// </summary>
        private void ProjectConversionNotification(string fileName)
        {

            this.projectConversionNotification = new NotificationLogic((Bitmap)null);
            this.projectConversionNotification.UpdateNotificationMessage(
                string.Format(TextsCF.CorruptXDocument.GetTranslation(), Path.GetFileName(fileName)),
                (int)NotificationSeverity.WarningHigh, false);
        }

        /// <summary>
        /// Reads users from SecurityUsers/User. Username is read outside the try, so a user without
        /// it throws out of the whole load, while an ArgumentException inside the try skips just
        /// that user.
        /// </summary>
        private IList<ISecurityUser> LoadUsers(XElement element)
        {
            var securityUsers = new List<ISecurityUser>();
            foreach (var userAttributes in element.Elements(SecurityUsers).Elements(User))
            {
                // Kept before the try so the catch block can name the user it skips.
                var username = userAttributes.Element(UserNameElement).Value;
                ISecurityUser user = null;

                try
                {
                    // PasswordHash and Description are required elements; Groups comes from
                    // ConvertGroups, which gives no groups when the Groups element is absent.
                    var securityUser = new SecurityUser
                               {
                                   Username = username,
                                   PasswordHash = Convert.FromBase64String(userAttributes.Element(PasswordHash).Value),
                                   Description = userAttributes.Element(DescriptionElement).Value,
                                   Groups =
                                       ConvertGroups(userAttributes.Element(GroupsElement)),
                                   ProjectGuid = AttributeOrProjectGuid(userAttributes)
                               };

                    // IsErasable is a child element, while IsPublic, IsLocked and IsEmergencyUser
                    // are attributes, mirroring how SaveUser writes them. Defaults when absent:
                    // not erasable, public, zero failed attempts, not locked, not an emergency
                    // user.
                    securityUser.IsErasable = userAttributes.Element(IsErasable) != null
                                      && Convert.ToBoolean(userAttributes.Element(IsErasable).Value);
                    securityUser.IsPublic = ((userAttributes.Attribute(IsPublic) == null)
                                     || Convert.ToBoolean(userAttributes.Attribute(IsPublic).Value));

                    securityUser.FailedLoginAttempts = userAttributes.Element(FailedLoginAttempts) != null
                                               ? Convert.ToInt32(userAttributes.Element(FailedLoginAttempts).Value)
                                               : 0;
                    // RoundtripKind reads the "O" format written by SaveUser, so a UTC value comes
                    // back with DateTimeKind.Utc.
                    securityUser.LastFailedLoginAttempt = userAttributes.Element(LastFailedLoginAttempt) == null ? null :
                        (DateTime?)DateTime.Parse(userAttributes.Element(LastFailedLoginAttempt).Value, null, DateTimeStyles.RoundtripKind);
                    securityUser.IsLocked = userAttributes.Attribute(IsLocked) != null
                                    && Convert.ToBoolean(userAttributes.Attribute(IsLocked).Value);
                    securityUser.IsEmergencyUser = userAttributes.Attribute(IsEmergencyUser) != null
                                           && Convert.ToBoolean(userAttributes.Attribute(IsEmergencyUser).Value);
                    user = securityUser;
                    // Set through the interface after the assignment; LoadPasswordHistory returns
                    // an empty list, never null, when there is no history.
                    user.PasswordHistory = LoadPasswordHistory(userAttributes);

                    user.PasswordLastChanged = userAttributes.Element("PasswordLastChanged") == null ? null :
                        (DateTime?)DateTime.Parse(userAttributes.Element("PasswordLastChanged").Value, null, DateTimeStyles.RoundtripKind);
                }
                catch (ArgumentException ex)
                {
                    // The message box is optional: when no service is registered the user is only
                    // logged and skipped.
                    var messageBoxService = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceCF>();
                    messageBoxService?.Show(TextsCF.InvalidUsernameOrPassword.GetTranslation(), username);

                    Log.Error($"Failed to load user '{username}' with invalid username or password", ex);

                    continue;
                }

                securityUsers.Add(user);
            }

            return securityUsers;
        }

        /// <summary>
        /// Leaves the configuration untouched when the file has no DomainLogin element or no
        /// configuration object is supplied.
        /// </summary>
        private void LoadDomainLogin(IDomainLoginConfiguration domainLoginConfiguration, XElement element)
        {
            var domainLogin = element.Element(DomainLoginElement);
            if(domainLogin == null)
            {
                // Missing settings, use defaults
                return;
            }
            if(domainLoginConfiguration == null)
            {
                return;
            }

            // DomainLoginType is required once the element exists and is parsed without regard to
            // case.
            domainLoginConfiguration.DomainLoginType = (DomainLoginType)Enum.Parse(typeof(DomainLoginType), domainLogin.Attribute(DomainLoginTypeAttribute).Value, true);
            // LocalUsersEnabled is overwritten only when the attribute is present; otherwise the
            // configuration keeps its current value.
            if(domainLogin.Attribute(LocalUsersEnabledAttribute)?.Value != null)
            {
                domainLoginConfiguration.LocalUsersEnabled = Convert.ToBoolean(domainLogin.Attribute(LocalUsersEnabledAttribute).Value);
            }
            domainLoginConfiguration.ProjectGuid = AttributeOrProjectGuid(domainLogin);

            LoadDomainLoginSettings(domainLoginConfiguration, domainLogin);
        }

        /// <summary>
        /// Each provider sub-element is optional and is applied only to a non-null provider
        /// configuration; Entra ID and ADFS share the OIDC reader.
        /// </summary>
        private void LoadDomainLoginSettings(IDomainLoginConfiguration domainLoginConfiguration, XElement domainLogin)
        {
            LoadOidcLoginSetting(domainLoginConfiguration.MicrosoftEntraIDConfiguration, domainLogin.Element(MicrosoftEntraIDElement));
            LoadOidcLoginSetting(domainLoginConfiguration.AdfsConfiguration, domainLogin.Element(AdfsElement));
            LoadDomainOnlyLoginSetting(domainLoginConfiguration.ActiveDirectoryConfiguration, domainLogin.Element(ActiveDirectoryElement));
        }

        /// <summary>
        /// Once the element exists, every property is assigned, so Scope and GroupClaim become null
        /// when their attributes are absent. Authority, ClientId and Redirect were encoded by
        /// TrySaveOidcLoginSetting and are decoded with the same IV constant; Scope and GroupClaim
        /// are stored as plain text.
        /// </summary>
        private void LoadOidcLoginSetting(IOidcProviderConfiguration config, XElement element)
        {
            if (element == null || config == null)
            {
                return;
            }

            config.AuthorityUri = encryptionService.Value.Deobfuscate(element.Attribute(AuthorityAttribute)?.Value, EncryptionIvConstants.DomainLoginProviderSetting);
            config.ClientID = encryptionService.Value.Deobfuscate(element.Attribute(ClientIdAttribute)?.Value, EncryptionIvConstants.DomainLoginProviderSetting);
            config.RedirectUri = encryptionService.Value.Deobfuscate(element.Attribute(RedirectAttribute)?.Value, EncryptionIvConstants.DomainLoginProviderSetting);
            config.Scope = element.Attribute(ScopeAttribute)?.Value;
            config.GroupClaim = element.Attribute(GroupClaimAttribute)?.Value;
            config.ProjectGuid = AttributeOrProjectGuid(element);
        }

        /// <summary>
        /// The domain name is decoded with the same IV constant that TrySaveDomainOnlyLoginSetting
        /// uses to encode it.
        /// </summary>
        private void LoadDomainOnlyLoginSetting(IActiveDirectoryConfiguration config, XElement element)
        {
            if (element == null || config == null)
            {
                return;
            }

            config.Domain = encryptionService.Value.Deobfuscate(element.Attribute(DomainAttribute)?.Value, EncryptionIvConstants.DomainLoginProviderSetting);
            config.ProjectGuid = AttributeOrProjectGuid(element);
        }

        /// <summary>
        /// Each policy value is optional: an absent element keeps the manager's current setting,
        /// and a malformed value makes bool.Parse or int.Parse throw out of the load.
        /// </summary>
        private void LoadPasswordPolicy(XElement element, ISecurityManager securityManager)
        {
            if (securityManager == null)
            {
                return;
            }

            var enforcePasswordPolicy = element.Element(EnforcePasswordPolicy);
            if (enforcePasswordPolicy != null)
            {
                securityManager.EnforcePasswordPolicy = bool.Parse(enforcePasswordPolicy.Value);
            }

            var minimumPasswordLength = element.Element(MinimumPasswordLength);
            if (minimumPasswordLength != null)
            {
                securityManager.MinimumPasswordLength = int.Parse(minimumPasswordLength.Value);
            }

            var loginAttemptLimitEnabled = element.Element(LoginAttemptLimitEnabled);
            if (loginAttemptLimitEnabled != null)
            {
                securityManager.LoginAttemptLimitEnabled = bool.Parse(loginAttemptLimitEnabled.Value);
            }

            var passwordHistoryCount = element.Element(PasswordHistoryCount);
            if (passwordHistoryCount != null)
            {
                securityManager.PasswordHistoryCount = int.Parse(passwordHistoryCount.Value);
            }

            // Read by literal name; the literal equals the PasswordExpirationDays constant, so it
            // matches what Save writes.
            var passwordExpirationDays = element.Element("PasswordExpirationDays");
            if (passwordExpirationDays != null)
            {
                securityManager.PasswordExpirationDays = int.Parse(passwordExpirationDays.Value);
            }

            var passwordExpirationWarningDays = element.Element("PasswordExpirationWarningDays");
            if (passwordExpirationWarningDays != null)
            {
                securityManager.PasswordExpirationWarningDays = int.Parse(passwordExpirationWarningDays.Value);
            }
        }

        /// <summary>
        /// In the legacy layout User elements sit directly under the root. Password and
        /// PasswordHash are each optional and become null when absent, while Username and
        /// Description are required.
        /// </summary>
        private IList<ISecurityUser> LoadUsersLegacy(XElement element) =>
            element.Elements(User)
                .Select(
                    user =>
                        new SecurityUser
                            {
                                Username = user.Element(UserNameElement).Value,
                                Password = (user.Element(Password) != null) ? user.Element(Password).Value : null,
                                PasswordHash =
                                    (user.Element(PasswordHash) != null) ? Convert.FromBase64String(user.Element(PasswordHash).Value) : null,
                                Description = user.Element(DescriptionElement).Value,
                                Groups = this.ConvertLegacy(user.Element(GroupsElement))
                            } as ISecurityUser).ToList();

        /// <summary>
        /// ORs every Group child into one flags value, so Group elements A and B give A|B and a
        /// repeated name changes nothing. A null container makes Elements throw
        /// NullReferenceException, which becomes 0, so a user without a Groups element gets no
        /// groups.
        /// </summary>
        private static SecurityGroups ConvertGroups(XElement containerElmnt)
        {
            try
            {
                var convertedGroups = (SecurityGroups)0;
                foreach (var group in containerElmnt.Elements(Group).Select(e => e.Value))
                {
                    // An unknown name throws ArgumentException, which is not caught here;
                    // LoadUsers catches it and skips the user.
                    convertedGroups |= (SecurityGroups)Enum.Parse(typeof(SecurityGroups), group, true);
                }

                return convertedGroups;
            }
            catch (NullReferenceException)
            {
                return 0;
            }
        }

        /// <summary>
        /// Legacy groups are one text value of space-separated SecurityGroups names; a missing
        /// element or empty text gives 0.
        /// </summary>
        private SecurityGroups ConvertLegacy(
            XElement containerElmnt)
        {
            if (containerElmnt == null)
            {
                return 0;
            }

            var groups = containerElmnt.Value;
            if (string.IsNullOrEmpty(groups))
            {
                return 0;
            }

            var convertedGroups = (SecurityGroups)0;
            var groupsArray = groups.Split(' ');
            for (var i = 0; i < groupsArray.Length; i++)
            {
                var group = groupsArray[i];
                // Each token must be a SecurityGroups name (case is ignored); any other token,
                // including the empty one between two spaces, makes Enum.Parse throw, and the
                // legacy path does not catch it.
                convertedGroups = convertedGroups | (SecurityGroups)Enum.Parse(typeof(SecurityGroups), group, true);
            }

            return convertedGroups;
        }

        private static void SaveUsers(IEnumerable<ISecurityUser> users, XElement element)
        {
            foreach (var user in users)
            {
                element.Add(SaveUser(user));
            }
        }

        /// <summary>
        /// Optional values are written only when they differ from the defaults LoadUsers assumes:
        /// IsPublic only when false, IsLocked and IsEmergencyUser only when true,
        /// FailedLoginAttempts only above zero, and dates and history only when present.
        /// </summary>
        private static XElement SaveUser(ISecurityUser user)
        {
            // PasswordHash must be non-null, since Convert.ToBase64String rejects null.
            var userElmnt = new XElement(
                User,
                new XElement(UserNameElement, user.Username),
                new XElement(PasswordHash, System.Convert.ToBase64String(user.PasswordHash)),
                new XElement(DescriptionElement, user.Description),
                new XElement(GroupsElement, GetGroupElements(user)),
                new XElement(IsErasable, user.IsErasable.ToString()));

            // ProjectGuid is always written, so a user that round-trips keeps Guid.Empty rather
            // than losing the attribute.
            userElmnt.SetAttributeValue(ProjectGuidAttribute, user.ProjectGuid.ToString());

            if(!user.IsPublic)
            {
                userElmnt.SetAttributeValue(IsPublic, user.IsPublic);
            }

            if(user.FailedLoginAttempts > 0)
            {
                userElmnt.Add(new XElement(FailedLoginAttempts, user.FailedLoginAttempts));
            }
            if(user.LastFailedLoginAttempt != null)
            {
                // The "O" round-trip format keeps the DateTimeKind that LoadUsers restores with
                // RoundtripKind.
                userElmnt.Add(new XElement(LastFailedLoginAttempt, user.LastFailedLoginAttempt.Value.ToString("O")));
            }
            if(user.IsLocked)
            {
                userElmnt.SetAttributeValue(IsLocked, user.IsLocked);
            }
            if(user.IsEmergencyUser)
            {
                userElmnt.SetAttributeValue(IsEmergencyUser, user.IsEmergencyUser);
            }

            // Each history hash becomes its own Hash element in Base64; an empty or null history
            // writes no element, and LoadPasswordHistory turns that back into an empty list.
            if(user.PasswordHistory != null && user.PasswordHistory.Count > 0)
            {
                var historyElement = new XElement(PasswordHistory,
                    user.PasswordHistory.Select(h => new XElement(Hash, System.Convert.ToBase64String(h))));
                userElmnt.Add(historyElement);
            }

            if (user.PasswordLastChanged != null)
            {
                userElmnt.Add(new XElement(PasswordLastChanged, user.PasswordLastChanged.Value.ToString("O")));
            }

            return userElmnt;
        }

        /// <summary>
        /// Group elements come from the user's SecurityGroups collection, one per entry, while
        /// loading fills the Groups flags value.
        /// </summary>
        private static List<XElement> GetGroupElements(ISecurityUser user)
        {
            var groupElements = new List<XElement>();
            foreach (var securityGroup in user.SecurityGroups)
            {
                groupElements.Add(new XElement(Group, securityGroup.Group.ToString()));
            }

            return groupElements;
        }

        /// <summary>
        /// DomainLogin is always written, along with its type, LocalUsersEnabled and ProjectGuid,
        /// so loading a saved file always overwrites those three; provider sub-elements appear only
        /// for non-null provider configurations.
        /// </summary>
        private XElement SaveDomainLogin(IDomainLoginConfiguration domainLoginConfiguration)
        {
            var domainLoginElmnt = new XElement(DomainLoginElement);
            domainLoginElmnt.SetAttributeValue(DomainLoginTypeAttribute, domainLoginConfiguration.DomainLoginType.ToString());
            domainLoginElmnt.SetAttributeValue(LocalUsersEnabledAttribute, domainLoginConfiguration.LocalUsersEnabled);
            domainLoginElmnt.SetAttributeValue(ProjectGuidAttribute, domainLoginConfiguration.ProjectGuid.ToString());

            if(TrySaveOidcLoginSetting(domainLoginConfiguration.MicrosoftEntraIDConfiguration, MicrosoftEntraIDElement, out var entraIdElement))
            {
                domainLoginElmnt.Add(entraIdElement);
            }
            if(TrySaveOidcLoginSetting(domainLoginConfiguration.AdfsConfiguration, AdfsElement, out var adfsElement))
            {
                domainLoginElmnt.Add(adfsElement);
            }
            if(TrySaveDomainOnlyLoginSetting(domainLoginConfiguration.ActiveDirectoryConfiguration, ActiveDirectoryElement, out var activeDirectory))
            {
                domainLoginElmnt.Add(activeDirectory);
            }

            return domainLoginElmnt;
        }

        /// <summary>
        /// Writes the same attributes LoadOidcLoginSetting reads, encoding Authority, ClientId and
        /// Redirect with the DomainLoginProviderSetting IV and leaving Scope and GroupClaim as
        /// plain text.
        /// </summary>
        private bool TrySaveOidcLoginSetting(IOidcProviderConfiguration configuration, string elementName, out XElement resultElement)
        {
            if (configuration is null)
            {
                resultElement = null;
                return false;
            }

            resultElement = new XElement(elementName);

            // SetAttributeValue with a null value adds no attribute, so a null Scope or GroupClaim
            // is left out of the file.
            resultElement.SetAttributeValue(ScopeAttribute, configuration.Scope);
            resultElement.SetAttributeValue(AuthorityAttribute, encryptionService.Value.Obfuscate(configuration.AuthorityUri, EncryptionIvConstants.DomainLoginProviderSetting));
            resultElement.SetAttributeValue(ClientIdAttribute, encryptionService.Value.Obfuscate(configuration.ClientID, EncryptionIvConstants.DomainLoginProviderSetting));
            resultElement.SetAttributeValue(RedirectAttribute, encryptionService.Value.Obfuscate(configuration.RedirectUri, EncryptionIvConstants.DomainLoginProviderSetting));
            resultElement.SetAttributeValue(GroupClaimAttribute, configuration.GroupClaim);
            resultElement.SetAttributeValue(ProjectGuidAttribute, configuration.ProjectGuid.ToString());

            return true;
        }

        /// <summary>
        /// Writes the encoded domain and the ProjectGuid that LoadDomainOnlyLoginSetting reads
        /// back.
        /// </summary>
        private bool TrySaveDomainOnlyLoginSetting(IActiveDirectoryConfiguration configuration, string elementName, out XElement resultElement)
        {
            if (configuration is null)
            {
                resultElement = null;
                return false;
            }

            resultElement = new XElement(elementName);

            resultElement.SetAttributeValue(DomainAttribute, encryptionService.Value.Obfuscate(configuration.Domain, EncryptionIvConstants.DomainLoginProviderSetting));
            resultElement.SetAttributeValue(ProjectGuidAttribute, configuration.ProjectGuid.ToString());

            return true;
        }

        private void SaveSecurityGroups(
            IEnumerable<ISecurityGroup> groups,
            XElement element)
        {
            foreach (var securityGroup in groups)
            {
                element.Add(this.Save(securityGroup));
            }
        }

        /// <summary>
        /// Group and ProjectGuid are always written; InvisibleInRuntime only when true and IsPublic
        /// only when false, matching the defaults in LoadSecurityGroups.
        /// </summary>
        private XElement Save(ISecurityGroup group)
        {
            List<XAttribute> groupAttributes = new List<XAttribute>();
            groupAttributes.Add(new XAttribute("Group", group.Group));
            groupAttributes.Add(new XAttribute(NameAttribute, group.GroupName));
            if (group.UsersInvisibleInRuntime)
            {
                groupAttributes.Add(new XAttribute(InvisibleInRuntime, group.UsersInvisibleInRuntime));
            }
            groupAttributes.Add(new XAttribute(ProjectGuidAttribute, group.ProjectGuid));
            if (!group.IsPublic)
            {
                groupAttributes.Add(new XAttribute(IsPublic, group.IsPublic));
            }

            var securityGroupElement = new XElement(Group, groupAttributes.ToArray());

            // The DomainGroups element is always added; a null list contributes no children,
            // because XElement ignores null content, and loading reads it back as an empty array.
            var domainGroupsElement = new XElement(DomainGroupsElement, group.DomainGroups?.Select(g => new XElement(DomainGroupElement, g)));
            securityGroupElement.Add(domainGroupsElement);

            return securityGroupElement;
        }

        /// <summary>
        /// When the primary file cannot be read, this shows a warning, reads the fallback file and
        /// writes its content to the primary path, so the next load finds the primary file. An
        /// unreadable fallback throws InvalidDataException.
        /// </summary>
        private XElement LoadXmlDocumentOutOfXmlFile(string fileName, string defaultFileName = null)
        {
            var serializedElement = this.SafeSerializedXmlDocument(fileName);

            if (serializedElement is null && defaultFileName != null)
            {
                this.ProjectConversionNotification(fileName);
                serializedElement = this.SafeSerializedXmlDocument(defaultFileName);
                if (serializedElement is null)
                {
                    throw new InvalidDataException("Unable to load security settings from '" + defaultFileName + "'.");
                }

                xmlSerializer.Serialize(serializedElement, fileName);
            }

            return serializedElement.Root;
        }

        /// <summary>
        /// An ArgumentException from the serializer becomes a FileNotFoundException that reaches
        /// the caller, while any other failure is logged and turned into null, which makes
        /// LoadXmlDocumentOutOfXmlFile try the fallback file.
        /// </summary>
        private XDocument SafeSerializedXmlDocument(string fileName)
        {
            try
            {
                return this.xmlSerializer.Deserialize(fileName);
            }
            catch (ArgumentException exception)
            {
                throw new FileNotFoundException(exception.Message);
            }
            catch (Exception ex)
            {
                Log.Error($"{Path.GetFileName(fileName)} XDocument corrupt, clean XDocument to be loaded", ex);
                return null;
            }
        }

        /// <summary>
        /// Returns an empty list, not null, when there is no PasswordHistory element; each Hash
        /// element must hold valid Base64.
        /// </summary>
        private static List<byte[]> LoadPasswordHistory(XElement userElm)
        {
            var historyElement = userElm.Element(PasswordHistory);
            if (historyElement == null)
            {
                return new List<byte[]>();
            }

            return historyElement.Elements(Hash)
                .Select(e => System.Convert.FromBase64String(e.Value))
                .ToList();
        }
    }
}
