using System;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.Extensions.Project;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
	/// <summary>
	/// Contains information about the given project document.
	/// </summary>
	internal class ProjectDocument : Peldevio.ApplicationFramework.Interfaces.IProjectDocument
	{
		/// <summary>
		/// Constant representing the first project generation.
		/// </summary>
		private const int FirstProjectGeneration = 2;

		/// <summary>
		/// A version for the Peldevio that was used to create the project.
		/// </summary>
		private System.Version peldevioVersion;

		/// <summary>
		/// The version of the Core Api that the project is using.
		/// </summary>
		private System.Version coreApiVersion;

		/// <summary>
		/// The key from the project file corresponding to the last converter
		/// used to convert the saved project.
		/// </summary>
		private System.Nullable<int> lastConverterKey;

		/// <summary>
		/// Represents the project generation for the given ProjectDocument.
		/// </summary>
		private int projectGeneration;

		/// <summary>
		/// The previous upgrade assistant version associated with the project.
		/// </summary>
		private Peldevio.ApplicationFramework.Interfaces.UnsupportedFeatureVersion previousUpgradeAssistantVersion;

		/// <summary>
		/// The latest upgrade assistant version associated with the project.
		/// </summary>
		private Peldevio.ApplicationFramework.Interfaces.UnsupportedFeatureVersion upgradeAssistantVersion;

		/// <summary>
		/// Represents the XML read from the project file.
		/// </summary>
		private readonly System.Xml.Linq.XDocument document;

		/// <summary>
		/// Contains full path to the project file.
		/// </summary>
		private readonly string filePath;

		/// <summary>
		/// Initializes a new instance of the <see cref="ProjectDocument" /> class.
		/// </summary>
		/// <param name="doc">The output XML.</param>
		/// <param name="projectFilePath">The project file path.</param>
		public ProjectDocument(System.Xml.Linq.XDocument doc, string projectFilePath)
		{
			// The document is kept as passed in; nothing here reads it until a property is first
			// asked for.
			document = doc;
			filePath = projectFilePath;
		}

		/// <summary>
		/// Gets the document.
		/// </summary>
		/// <value>
		///   <c>Document</c> read from the project file.
		/// </value>
		public System.Xml.Linq.XDocument Document
		{
			get
			{
				return document;
			}
		}

		/// <summary>
		/// Gets the path to the project file.
		/// </summary>
		public string FilePath
		{
			get
			{
				return filePath;
			}
		}

		/// <summary>
		/// Gets the Peldevio version that was used to create the project.
		/// </summary>
		public System.Version PeldevioVersion
		{
			get
			{
				// Cached on first read and cleared by Save, so a null result from the extension is
				// read again on every access.
				if (peldevioVersion == null)
				{
					peldevioVersion = Peldevio.ApplicationFramework.Tools.Extensions.Project.ProjectDocumentExtensions.GetProductVersion(Document);
				}

				return peldevioVersion;
			}
		}

		/// <summary>
		/// Gets the last ProjectFileConverter execution key, or null if the project was not converted.
		/// </summary>
		public System.Nullable<int> LastConverterKey
		{
			get
			{
				// A project that was never converted yields null and is looked up again on each
				// call, since only a value with HasValue ends the lookup.
				if (lastConverterKey.HasValue == false)
				{
					lastConverterKey = Peldevio.ApplicationFramework.Tools.Extensions.Project.ProjectDocumentExtensions.GetLastConverterKey(Document);
				}

				return lastConverterKey;
			}
		}

		/// <summary>
		/// Gets the version of the Core Api that the project is using.
		/// </summary>
		public System.Version CoreApiVersion
		{
			get
			{
				if (coreApiVersion == null)
				{
					coreApiVersion = Peldevio.ApplicationFramework.Tools.Extensions.Project.ProjectDocumentExtensions.GetCoreApiVersion(Document);
				}

				return coreApiVersion;
			}
		}

		/// <summary>
		/// Gets a value indicating the project generation of the document.
		/// </summary>
		public int ProjectGeneration
		{
			get
			{
				// Zero marks the value as not yet read; Save sets it back to zero so the next read
				// sees the saved file.
				if (projectGeneration == 0)
				{
					// The generation attribute is read only from the first child of the root, not
					// from the root itself; any later elements are ignored.
					System.Xml.Linq.XElement firstElement = Document.Root.Elements().FirstOrDefault();
					string attributeValue;

					if (firstElement == null)
					{
						attributeValue = null;
					}
					else
					{
						System.Xml.Linq.XAttribute generationAttribute = firstElement.Attribute(generationAttributeName);

						if (generationAttribute == null)
						{
							attributeValue = null;
						}
						else
						{
							attributeValue = generationAttribute.Value;
						}
					}

					string generationText = attributeValue;

					int parsedGeneration;
					// A missing, empty or non-numeric attribute gives FirstProjectGeneration;
					// for example "abc" yields FirstProjectGeneration and "3" yields 3.
					projectGeneration = (int.TryParse(generationText, out parsedGeneration)) ? parsedGeneration : FirstProjectGeneration;
				}

				return projectGeneration;
			}
		}

		/// <summary>
		/// Gets the previous Unsupported Features version associated with the project.
		/// </summary>
		public Peldevio.ApplicationFramework.Interfaces.UnsupportedFeatureVersion PreviousUpgradeAssistantVersion
		{
			get
			{
				// The default enum value doubles as "not read yet", so a stored value equal to the
				// default is parsed again on every access.
				if (previousUpgradeAssistantVersion == default(Peldevio.ApplicationFramework.Interfaces.UnsupportedFeatureVersion))
				{
					previousUpgradeAssistantVersion = GetUnsupportedFeatureVersion(ProjectXmlNames.PreviousUpgradeAssistantVersionAttribute);
				}

				return previousUpgradeAssistantVersion;
			}
		}

		/// <summary>
		/// Gets the latest Unsupported Features version associated with the project.
		/// </summary>
		public Peldevio.ApplicationFramework.Interfaces.UnsupportedFeatureVersion UpgradeAssistantVersion
		{
			get
			{
				if (upgradeAssistantVersion == default(Peldevio.ApplicationFramework.Interfaces.UnsupportedFeatureVersion))
				{
					upgradeAssistantVersion = GetUnsupportedFeatureVersion(ProjectXmlNames.UpgradeAssistantVersionAttribute);
				}

				return upgradeAssistantVersion;
			}
		}

		/// <summary>
		/// Saves this project document.
		/// </summary>
		public void Save()
		{
			// The file is written first; if Save throws, the cached values are left as they were.
			Document.Save(FilePath);

			// The cached values are reset after saving so every property reads the document again
			// when next asked for.
			previousUpgradeAssistantVersion = default(Peldevio.ApplicationFramework.Interfaces.UnsupportedFeatureVersion);

			upgradeAssistantVersion = default(Peldevio.ApplicationFramework.Interfaces.UnsupportedFeatureVersion);

			lastConverterKey = default(int?);

			peldevioVersion = null;

			projectGeneration = 0;

			coreApiVersion = null;
		}

		private Peldevio.ApplicationFramework.Interfaces.UnsupportedFeatureVersion GetUnsupportedFeatureVersion(string attributeName)
		{
			string attributeValue;
			{
				// Looks for the attribute on the solution element under the root; any missing step
				// leaves the value null, which falls through to the default.
				System.Xml.Linq.XElement rootElement = Document.Element(ProjectXmlNames.RootElementName);

				if (rootElement == null)
				{
					attributeValue = null;
				}
				else
				{
					System.Xml.Linq.XElement solutionElement = rootElement.Element(ProjectXmlNames.SolutionElementName);

					if (solutionElement == null)
					{
						attributeValue = null;
					}
					else
					{
						System.Xml.Linq.XAttribute versionAttribute = solutionElement.Attributes(attributeName).FirstOrDefault();

						if (versionAttribute == null)
						{
							attributeValue = null;
						}
						else
						{
							attributeValue = versionAttribute.Value;
						}
					}
				}
			}

			Peldevio.ApplicationFramework.Interfaces.UnsupportedFeatureVersion version;

			// Only a name or number that matches a defined member is kept, and MaximumVersion is
			// treated like an unknown value; null, numbers out of range and MaximumVersion all
			// give the default.
			if ((System.Enum.TryParse(attributeValue, out version) && System.Enum.IsDefined(typeof(Peldevio.ApplicationFramework.Interfaces.UnsupportedFeatureVersion), version)) && !(version == (Peldevio.ApplicationFramework.Interfaces.UnsupportedFeatureVersion.MaximumVersion)))
			{
				return version;
			}

			return default(Peldevio.ApplicationFramework.Interfaces.UnsupportedFeatureVersion);
		}

		/// <summary>
		/// Initialized before any instance exists, so the ProjectGeneration getter can rely on it.
		/// </summary>
		private static readonly string generationAttributeName = ProjectXmlNames.GenerationAttribute;
	}
}
