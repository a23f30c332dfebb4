using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
	using System;
	using System.Linq;
	using System.Reflection;
	using System.Xml.Linq;

	/// <summary>
	/// Converts <see cref="AppProject" /> storage provider setting. 
	/// </summary>
	/// <remarks>
	/// This converter is version 2.20.818
	/// </remarks>
	[XmlConverterVersion("2.20.818")]
	public class StorageProviderSettingsConverter : XmlConverter
	{
		private const String ProjectElementName = "Peldevio.ApplicationFramework.Tools.ProjectManager.Project";
		private const String StorageProviderNameElementName = "StorageProviderName";
		private const String StorageProviderSettingsElementName = "StorageProviderSettings";
		private const String DisplayNameElementName = "DisplayName";
		private const String SQLiteStorageProviderName = "SQLite Database";
		private const String SQLiteStorageProviderSettingFormat = "Peldevio.ApplicationFramework.Tools.Storage.ProjectStorageProviderSetting{0}, ToolsCF, Version={1}, Culture=neutral, PublicKeyToken=null";
		private const String UseWalSettingName = "UseWal";
		private const String BackupAtStartupSettingName = "BackupAtStartup";

		/// <inheritdoc />
		protected override Boolean ConvertProject(String folderPath, XDocument document)
		{
			var projectElements = document
				.Descendants(ProjectElementName)
				.Where(IsProjectViewModelElement);

			foreach (var projectElement in projectElements)
			{
				// Find the storage setting name attribute
				var storageSettingsNameAttribute =
					projectElement.Attribute(XName.Get(StorageProviderNameElementName));

				// One project element without the name attribute stops the whole pass and returns
				// false, even when earlier elements were already rewritten.
				if (storageSettingsNameAttribute == null)
				{
					return false;
				}

				// Convert the storage setting name to a storage settings element
				var storageSettingsElement =
					ConvertMFGStorageSettingNameToXElement(storageSettingsNameAttribute.Value);

				// Find the storage settings element to remove
				var storageSettingsNameElement =
					projectElement.Attribute(XName.Get(StorageProviderNameElementName));

				// This reads the same attribute as the check above, so it cannot be null here.
				if (storageSettingsNameElement == null)
				{
					return false;
				}

				// Remove the storage setting name element
				storageSettingsNameElement.Remove();

				// Add a new storage setting as the first property in the DataContext Element
				projectElement.AddFirst(storageSettingsElement);
			}


			return true;
		}

		/// <summary>
		/// Determines whether an element is a ProjectViewModel element of the project manifest.
		/// </summary>
		/// <param name="element">XMLElement(Project manifest).</param>
		/// <returns>True if the element is a ProjectViewModel element.</returns>
		private static Boolean IsProjectViewModelElement(XElement element)
		{
			// The do/while(false) block runs once; break skips to the shared false result when the
			// type attribute is missing.
			do
			{
				var viewModelTypeAttribute =
								element.Attribute(
									XName.Get(
										XmlConverterManager.TypeAttributeName,
										XmlConverterManager.TypeAttributeNamespace));

				if (viewModelTypeAttribute == null)
				{
					break;
				}

				// Contains rather than equality, so an assembly-qualified type string that
				// includes the project type name still matches.
				return viewModelTypeAttribute.Value.Contains(ProjectElementName);
			}
			while (false);

			return false;
		}

		/// <summary>
		/// Convert MFG storage setting name to the Storage setting format.
		/// </summary>
		/// <param name="storageSettingName">Storage setting name.</param>
		/// <returns>The storage provider settings element.</returns>
		private static XElement ConvertMFGStorageSettingNameToXElement(String storageSettingName)
		{
			// Any provider name other than the SQLite one leaves this null, producing an empty
			// StorageProviderSettings element.
			XElement storageSettingViewModelAsXElement = null;

			// Convert SQLite settings
			if (storageSettingName.Equals(SQLiteStorageProviderName))
			{
				// Create the storage setting view model
				storageSettingViewModelAsXElement =
					new XElement("ViewModels");

				// The version written into the type strings is that of the assembly running the
				// conversion, not one read from the project.
				var version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
				// The DisplayName attribute receives the display name, while the namespaced
				// type attribute below holds the setting's type string.
				storageSettingViewModelAsXElement.Add(new XAttribute(DisplayNameElementName, storageSettingName));
				storageSettingViewModelAsXElement.Add(
					new XAttribute(
						XName.Get(XmlConverterManager.TypeAttributeName, XmlConverterManager.TypeAttributeNamespace),
						string.Format(
							SQLiteStorageProviderSettingFormat,
							string.Empty,
							version)));

				// UseWal and BackupAtStartup are both written as false for converted projects.
				var settingsAsXElement = new XElement("Settings");

				// Add the convertor UseWAL = false setting
				settingsAsXElement.Add(
					GenerateStorageBooleanSettingAsXElement(
						XmlConverterManager.TypeAttributeNamespace,
						version,
						UseWalSettingName,
						Boolean.FalseString));
				// Add the convertor BackupAtStartup = false setting
				settingsAsXElement.Add(
					GenerateStorageBooleanSettingAsXElement(
						XmlConverterManager.TypeAttributeNamespace,
						version,
						BackupAtStartupSettingName,
						Boolean.FalseString));

				storageSettingViewModelAsXElement.Add(settingsAsXElement);
			}

			return new XElement(StorageProviderSettingsElementName, storageSettingViewModelAsXElement);
		}

		/// <summary>
		/// Generate a storage setting as x element. 
		/// </summary>
		/// <param name="typeNamespace">Type attribute namespace.</param>
		/// <param name="version">Storage provider version.</param>
		/// <param name="parameterName">Storage provider parameter name.</param>
		/// <param name="value">New value.</param>
		/// <returns>New XElement.</returns>
		private static XElement GenerateStorageBooleanSettingAsXElement(
			XNamespace typeNamespace,
			string version,
			String parameterName,
			String value)
		{
			var result = new XElement("ElementCandidate");
			result.Add(
				new XAttribute(
					typeNamespace + "Type",
					string.Format(
						"{0}, {1}",
						typeof(Boolean).FullName,
						typeof(Boolean).Assembly.FullName)));
			// The setting's value is stored in the SortOrder attribute of the Boolean candidate,
			// e.g. "False".
			result.Add(new XAttribute("SortOrder", value));

			var parameterAsXElement = new XElement("Parameters");
			parameterAsXElement.Add(result);

			// The outer candidate carries the setting type and role name and wraps the Boolean
			// value inside Parameters.
			var role = new XElement("ElementCandidate");
			role.Add(
				new XAttribute(
					typeNamespace + "Type",
					string.Format(
						SQLiteStorageProviderSettingFormat,
						string.Empty,
						version)));
			role.Add(new XAttribute("RoleName", parameterName));
			role.Add(parameterAsXElement);

			return role;
		}
	}
}
