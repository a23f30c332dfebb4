/*
 * Reads and writes the security XML file that holds users and groups. Load reads the file through
 * the serialization wrapper. If that copy cannot be parsed, it falls back to a sibling
 * ".original.xml" copy and rewrites the primary file from it. LoadXElement then picks a parser by
 * whether the root has a SchemaVersion attribute: files without one use the older layout, which
 * yields no groups and a space-separated group list for each user. Save builds a Security root
 * stamped with the executing assembly's version, adds groups ahead of users, and hands the
 * document to the same wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Security;
using Peldevio.ApplicationFramework.Common.Serialization;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Utilities;
using System.Drawing;
using System.IO;
using System.Globalization;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.Security
{
	/// <summary>
	/// Converts between the security XML layout and lists of ISecurityUser and ISecurityGroup. Its
	/// only instance state is the serialization wrapper, fixed at construction, and the
	/// notification logic created when a corrupt file is reported.
	/// </summary>
	public class SecurityUserSerializer
	{
		#region Constants
		public const string SecurityRoot = "Security";
		public const string SecurityUsers = "SecurityUsers";
		public const string User = "User";
		public const string SecurityGroupsConstant = "SecurityGroups";
		public const string Group = "Group";
		public const string IDAttribute = "ID";
		public const string NameAttribute = "Name";
		public const string UserNameElement = "Username";
		public const string GroupsElement = "Groups";
		public const string DescriptionElement = "Description";
		public const string ProjectGuidAttribute = "ProjectGuid";

		private const string InvisibleInRuntimeElement = "InvisibleInRuntime";
		/// <summary>
		/// Read and written as an attribute on the root; its absence is what marks a file as the
		/// older layout.
		/// </summary>
		private const string SchemaVersionElement = "SchemaVersion";
		private const string PasswordHashElement = "PasswordHash";
		private const string IsErasableElement = "IsErasable";
		private const string IsPublicAttribute = "IsPublic";
		private const string PasswordElement = "Password";
		#endregion

		private static readonly ILog mlog = LogManager.GetLogger(typeof(SecurityUserSerializer));

		#region Fields
		/// <summary>
		/// Used both to deserialize on load and to serialize on save and on restoring the primary
		/// file from its backup.
		/// </summary>
		private readonly IRunTimeXmlSerializationWrapper m_runUpXmlSerializationWrapper;
		/// <summary>
		/// Replaced by a new instance each time a corrupt primary file is reported.
		/// </summary>
		private NotificationLogic m_notificationLogic;
		#endregion

		/// <summary>
		/// Resolves the serializer factory from ServiceContainerCF.
		/// </summary>
		public SecurityUserSerializer()
			: this(ServiceContainerCF.GetService<IRunTimeXmlSerializerFactory>())
		{
		}

		public SecurityUserSerializer(IRunTimeXmlSerializerFactory runTimeXmlSerializerFactory)
		{
			m_runUpXmlSerializationWrapper = runTimeXmlSerializerFactory.GetSerializer();
		}

		#region Load

		public virtual void Load(string xmlFilePath, out IList<ISecurityUser> users, out IList<ISecurityGroup> groups)
		{
			// The backup path comes from a plain string Replace; for example "users.xml" becomes
			// "users.original.xml".
			XElement xmlDocument = this.LoadXmlDocument(xmlFilePath, xmlFilePath.Replace(".xml", ".original.xml"));

			LoadXElement(xmlDocument, out users, out groups);
		}

		public virtual void LoadXElement(XElement xmlDocument, out IList<ISecurityUser> users, out IList<ISecurityGroup> groups)
		{
			XAttribute schemaVersion = xmlDocument.Attribute(SchemaVersionElement);
			// A missing or empty version selects the older parser. Any non-empty value selects the
			// newer one; the value itself is never compared.
			if (schemaVersion == null || string.IsNullOrEmpty(schemaVersion.Value))
			{
				users = LoadSecurityUserNodesFromVersionBefore65536(xmlDocument);
				groups = new List<ISecurityGroup>();
			}
			else
			{
				users = LoadSecurityUserNodesFromVersion65536(xmlDocument);
				groups = LoadSecurityGroupNodes(xmlDocument);
			}
		}

		#endregion

		#region Save

		public virtual void Save(string xmlFilePath, IList<ISecurityUser> users, IList<ISecurityGroup> groups)
		{
			XElement securityUsers = new XElement(SecurityRoot);

			securityUsers.Add(new XAttribute(SchemaVersionElement, Assembly.GetExecutingAssembly().GetName().Version.ToString()));

			XElement xmlSecurityGroups = new XElement(SecurityGroupsConstant);

			XElement securityXmlUserElement = new XElement(SecurityUsers);

			securityUsers.Add(xmlSecurityGroups);
			securityUsers.Add(securityXmlUserElement);

			AddSecurityGroupInformation(groups, xmlSecurityGroups);

			AddSecurityUserInformation(users, securityXmlUserElement);

			XDocument xmlDocument = new XDocument(securityUsers);

			m_runUpXmlSerializationWrapper.Serialize(xmlDocument, xmlFilePath);
		}

		#endregion

		#region Helper Methods

		#region Security group

		/// <summary>
		/// Parses every Group child of SecurityGroups. Nothing here is caught, so one bad group
		/// aborts the whole load.
		/// </summary>
		private static IList<ISecurityGroup> LoadSecurityGroupNodes(XElement element)
		{
			return element
				.Elements(SecurityGroupsConstant)
				.Elements(Group)
				.Select(GetSecurityGroup)
				.Cast<ISecurityGroup>()
				.ToList();
		}

		private static SecurityGroup GetSecurityGroup(XElement element)
		{
			// The ID is parsed case-insensitively into the enum. A missing ID or Name attribute
			// throws on .Value, and an unknown name makes Enum.Parse throw ArgumentException.
			return new SecurityGroup
			{
				Group = (SecurityGroups)Enum.Parse(typeof(SecurityGroups), element.Attribute(IDAttribute).Value, true),
				GroupName = element.Attribute(NameAttribute).Value,
				UsersInvisibleInRuntime = GetAttributeValue<bool>(element),
				ProjectGuid = GetGuidAttributeValue(element),
				IsPublic = GetIsPublicAttributeValue(element)
			};
		}

		/// <summary>
		/// Always reads the InvisibleInRuntime attribute whatever T is. An absent attribute gives
		/// default(T), which is false for bool, and present text is converted with the current UI
		/// culture.
		/// </summary>
		private static T GetAttributeValue<T>(XElement element)
		{
			XAttribute attribute = element.Attribute(InvisibleInRuntimeElement);
			if (attribute != null)
			{
				return (T)Convert.ChangeType(attribute.Value, typeof(T), CultureInfo.CurrentUICulture);
			}
			return default(T);
		}

		/// <summary>
		/// An absent attribute gives Guid.Empty; text that is not a valid GUID makes the Guid
		/// constructor throw.
		/// </summary>
		private static Guid GetGuidAttributeValue(XElement element)
		{
			XAttribute attribute = element.Attribute(ProjectGuidAttribute);
			if (attribute != null)
			{
				return new Guid(attribute.Value);
			}
			return Guid.Empty;
		}

		private static bool GetIsPublicAttributeValue(XElement element)
		{
			XAttribute isPublicAttribute = element.Attribute(IsPublicAttribute);
			// An absent attribute means public. This matches the save side, which writes IsPublic
			// only when it is false.
			return isPublicAttribute == null || Convert.ToBoolean(isPublicAttribute.Value);
		}

		private static void AddSecurityGroupInformation(IEnumerable<ISecurityGroup> securityGroups, XContainer xmlSecurityGroups)
		{
			foreach (ISecurityGroup securityGroup in securityGroups)
			{
				XElement groupElement = CreateSecurityGroupElement(securityGroup);
				xmlSecurityGroups.Add(groupElement);
			}
		}

		private static XElement CreateSecurityGroupElement(ISecurityGroup groupInfo)
		{
			List<XAttribute> attributes = new List<XAttribute>();

			// The enum is written as its ToString text, which Enum.Parse on load reads back.
			attributes.Add(new XAttribute(IDAttribute, (groupInfo.Group)));
			attributes.Add(new XAttribute(NameAttribute, groupInfo.GroupName));

			// InvisibleInRuntime and IsPublic are written only when they differ from the defaults
			// the loaders assume (false and true), so omitting them keeps the round trip exact.
			if (groupInfo.UsersInvisibleInRuntime)
			{
				attributes.Add(new XAttribute(InvisibleInRuntimeElement, groupInfo.UsersInvisibleInRuntime));
			}

			// Always written, even when it is Guid.Empty.
			attributes.Add(new XAttribute(ProjectGuidAttribute, groupInfo.ProjectGuid));

			if (!groupInfo.IsPublic)
			{
				attributes.Add(new XAttribute(IsPublicAttribute, groupInfo.IsPublic));
			}

			return new XElement(Group, attributes.ToArray());
		}

		#endregion

		#region Security user

		/// <summary>
		/// Reads the newer layout, in which users sit under SecurityUsers/User. The username is
		/// read outside the try, so a user with no Username element throws out of the whole loop.
		/// </summary>
		private static IList<ISecurityUser> LoadSecurityUserNodesFromVersion65536(XElement element)
		{
			List<ISecurityUser> users = new List<ISecurityUser>();

			foreach (XElement userElement in element.Elements(SecurityUsers).Elements(User))
			{
				string username = userElement.Element(UserNameElement).Value;
				ISecurityUser user;
				// Only ArgumentException and its subclasses are caught, for example Enum.Parse
				// meeting an unknown group name. Such a user is reported, logged and skipped while
				// the rest still load.
				try
				{
					SecurityUser securityUser = new SecurityUser
					{
						Username = username,
						PasswordHash = Convert.FromBase64String(userElement.Element(PasswordHashElement).Value),
						Description = userElement.Element(DescriptionElement).Value,
						Groups = UserSecurityGroups(userElement.Element(GroupsElement))
					};

					XAttribute projectGuidAttribute = userElement.Attribute(ProjectGuidAttribute);
					securityUser.ProjectGuid = projectGuidAttribute == null ? Guid.Empty : new Guid(projectGuidAttribute.Value);

					XElement isErasableElement = userElement.Element(IsErasableElement);
					// An absent IsErasable element gives false.
					securityUser.IsErasable = isErasableElement != null && Convert.ToBoolean(isErasableElement.Value);

					XAttribute isPublicAttribute = userElement.Attribute(IsPublicAttribute);
					securityUser.IsPublic = isPublicAttribute == null || Convert.ToBoolean(isPublicAttribute.Value);

					user = securityUser;
				}
				catch (ArgumentException exception)
				{
					// GetServiceSafe can return null; when no message box service is registered,
					// the failure is only logged.
					IMessageBoxServiceCF messageBoxService = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceCF>();
					if (messageBoxService != null)
					{
						messageBoxService.Show(MultiLanguageCFExtension.GetTranslation(TextsCF.InvalidUsernameOrPassword), username);
					}

					mlog.Error(string.Format("Security user {0} could not be loaded.", username), exception);
					continue;
				}

				users.Add(user);
			}

			return users;
		}

		/// <summary>
		/// Reads the older layout, in which User elements sit directly under the root and no group
		/// list exists.
		/// </summary>
		private static IList<ISecurityUser> LoadSecurityUserNodesFromVersionBefore65536(XElement element)
		{
			return element
				.Elements(User)
				.Select(GetOldVersionSecurityUser)
				.Cast<ISecurityUser>()
				.ToList();
		}

		/// <summary>
		/// Old files may hold a plain Password, a PasswordHash, or both; each one that is absent
		/// becomes null. Username and Description must be present.
		/// </summary>
		private static SecurityUser GetOldVersionSecurityUser(XElement element)
		{
			XElement passwordElement = element.Element(PasswordElement);
			XElement passwordHashElement = element.Element(PasswordHashElement);

			return new SecurityUser
			{
				Username = element.Element(UserNameElement).Value,
				Password = passwordElement != null ? passwordElement.Value : null,
				PasswordHash = passwordHashElement != null ? Convert.FromBase64String(passwordHashElement.Value) : null,
				Description = element.Element(DescriptionElement).Value,
				Groups = SaveSecurityUserGroupContained(element.Element(GroupsElement))
			};
		}

		/// <summary>
		/// Writes the children in the order the newer loader expects. PasswordHash must be
		/// non-null, because Convert.ToBase64String throws on null.
		/// </summary>
		private static XElement SaveSecurityUser(ISecurityUser user)
		{
			XName UserElementName = User;
			object[] parameter = new object[] {
				new XElement(UserNameElement, user.Username),
				new XElement(PasswordHashElement, Convert.ToBase64String(user.PasswordHash)),
				new XElement(DescriptionElement, user.Description),
				new XElement(GroupsElement, SaveUserSecurityGroups(user)),
			    new XElement(IsErasableElement, user.IsErasable.ToString())
			};

			XElement newElement = new XElement(UserElementName, parameter);

			// The literal names equal ProjectGuidAttribute and IsPublicAttribute, which the loader
			// reads.
			newElement.SetAttributeValue("ProjectGuid", user.ProjectGuid.ToString());

			if (!user.IsPublic)
			{
				newElement.SetAttributeValue("IsPublic", user.IsPublic);
			}

			return newElement;
		}

		private static void AddSecurityUserInformation(IEnumerable<ISecurityUser> securityUsers, XContainer securityXmlUserElement)
		{
			foreach (ISecurityUser user in securityUsers)
			{
				XElement userElement = SaveSecurityUser(user);
				securityXmlUserElement.Add(userElement);
			}
		}

		/// <summary>
		/// Each group name is a separate Groups child nested inside the user's Groups element, and
		/// all of them are OR-ed into one value. If the outer element is missing, element is null
		/// and the resulting NullReferenceException is turned into the default value.
		/// </summary>
		private static SecurityGroups UserSecurityGroups(XContainer element)
		{
			try
			{
				SecurityGroups group = new SecurityGroups();
				IEnumerable<string> elements = element.Elements(GroupsElement).Select(child => child.Value);

				foreach (var securityGroup in elements)
				{
					// Parsing is case-insensitive. An unknown name throws ArgumentException, which
					// the caller catches to skip that user.
					group |= (SecurityGroups)Enum.Parse(typeof (SecurityGroups), securityGroup, true);
				}

				return group;
			}
			catch (NullReferenceException)
			{
				return default(SecurityGroups);
			}
		}

		private static List<XElement> SaveUserSecurityGroups(ISecurityUser user)
		{
			List<XElement> groups = new List<XElement>();
			// Writes one nested Groups child per entry of user.SecurityGroups, the shape that
			// UserSecurityGroups reads back.
			foreach (ISecurityGroup securityGroup in user.SecurityGroups)
			{
				groups.Add(new XElement(GroupsElement, securityGroup.Group.ToString()));
			}

			return groups;
		}

		/// <summary>
		/// Reads the older single-string form. A missing or empty element gives Undefined;
		/// otherwise each space-separated token is OR-ed onto Undefined, so "A B" yields
		/// Undefined|A|B.
		/// </summary>
		private static SecurityGroups SaveSecurityUserGroupContained(XElement element)
		{
			if (element == null)
			{
				return SecurityGroups.Undefined;
			}

			string securityGroups = element.Value;

			if (string.IsNullOrEmpty(securityGroups))
			{
				return SecurityGroups.Undefined;
			}

			SecurityGroups group = SecurityGroups.Undefined;
			// Every token must name an enum member, so consecutive spaces produce an empty token
			// that Enum.Parse rejects.
			string[] groups = securityGroups.Split(new char[] { ' ' });
			int i = 0;
			while (i < groups.Length)
			{
				string groupItem = groups[i];
				group |= (SecurityGroups)Enum.Parse(typeof(SecurityGroups), groupItem, true);
				i++;
			}

			return group;
		}

		/// <summary>
		/// Tries the primary file first and turns to the backup only when deserializeAndCheck
		/// returns null. If the backup also fails, it throws InvalidDataException.
		/// </summary>
		private XElement LoadXmlDocument(string xmlFilePath, string xmlBackupFilePath = null)
		{
			XDocument xmlDocument;

			xmlDocument = deserializeAndCheck(xmlFilePath);

			if (xmlDocument == null && xmlBackupFilePath != null)
			{
				notifyCorruptXDocument(xmlFilePath);

				xmlDocument = deserializeAndCheck(xmlBackupFilePath);

				if (xmlDocument == null)
				{
					throw new InvalidDataException("Security XML " + xmlBackupFilePath + " is corrupt.");
				}

				// On success the recovered backup overwrites the primary file, so the next load
				// reads it directly.
				m_runUpXmlSerializationWrapper.Serialize(xmlDocument, xmlFilePath);
			}

			return xmlDocument.Root;
		}

		/// <summary>
		/// Returns null for any failure except ArgumentException; that null is what triggers the
		/// backup path in LoadXmlDocument.
		/// </summary>
		private XDocument deserializeAndCheck(string path)
		{
			try
			{
				return m_runUpXmlSerializationWrapper.Deserialize(path);
			}
			catch (ArgumentException ex)
			{
				// An ArgumentException is rethrown as FileNotFoundException, so it propagates
				// without the backup being tried.
				throw new FileNotFoundException(ex.Message);
			}
			catch (Exception exception)
			{
				mlog.Error(Path.GetFileName(path) + " could not be loaded.", exception);
				return null;
			}
		}

        private void notifyCorruptXDocument(string xmlPath)
        {
            m_notificationLogic = new NotificationLogic((Bitmap)null);

			// Shows the translated CorruptXDocument text with only the file name filled in.
			m_notificationLogic.UpdateNotificationMessage(string.Format(MultiLanguageCFExtension.GetTranslation(TextsCF.CorruptXDocument), Path.GetFileName(xmlPath)), 15, false);
        }
		#endregion
		#endregion
	}
}
