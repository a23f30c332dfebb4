/*
 * Reads version data from a project's XML document. Most values come from the first top-level
 * processing instruction whose target is CssConstants.ProcessingInstructionName, with its data
 * parsed into name and value pairs. Others come from attributes of the project element under the
 * root, or from elements under a FrontEndProject root. GetVersion and GetRunTimeVersion try the
 * processing instruction first and then an older layout; the rest read a single place and return
 * null when the value is absent or unparsable.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Extensions.Project
{
	static class ProjectDocumentExtensions
	{
		/// <summary>
		/// version
		/// </summary>
		public static Version GetVersion(this XDocument document)
		{
			Version result;
			
			if(Version.TryParse(ReadProcessingInstructionValue(CssConstants.XMLStorageVersionElementName ,document), out result))
			{
				return result;
			}

			// Fallback for a missing or unparsable pair; it returns an empty Version rather than
			// null when the elements are absent.
			return GetVersionFromProcessingInstruction(document);
		}

		public static int? GetReleaseVersion(this XDocument document)
		{
			int result;
			
			// Null for a missing pair or for text that is no integer, such as 12a.
			if(!Int32.TryParse(ReadProcessingInstructionValue(CssConstants.ReleaseVersionElementName, document), out result))
			{
				return null;
			}

			return result;
		}

		/// <summary>
		/// The product version the project was last saved with (written by the converter service),
		/// or null when it is missing or unparsable.
		/// </summary>
		public static Version GetProductVersion(this XDocument document)
		{
			Version result;
			return Version.TryParse(ReadProjectAttribute(document, CharacteristicsNames.ProductVersionAttribName), out result) ? result : null;
		}

		/// <summary>
		/// The key of the last converter run on the project (written by the converter service), or
		/// null when the project was never converted.
		/// </summary>
		public static int? GetLastConverterKey(this XDocument document)
		{
			int result;
			return Int32.TryParse(ReadProjectAttribute(document, CharacteristicsNames.ConversionKeyAttributeName), out result) ? result : (int?)null;
		}

		/// <summary>
		/// The Core Api version the project uses (the project's CoreApiVersion property), or null.
		/// </summary>
		public static Version GetCoreApiVersion(this XDocument document)
		{
			Version result;
			return Version.TryParse(ReadProjectAttribute(document, "CoreApiVersion"), out result) ? result : null;
		}

		static string ReadProjectAttribute(XDocument document, string name)
		{
			// The null-conditional steps and the string cast of a null attribute yield null
			// instead of throwing, and TryParse turns that null into a failed parse.
			return (string)document.Element(CharacteristicsNames.RootName)?.Element(CharacteristicsNames.ProjectTaggedName)?.Attribute(name);
		}

		public static int? GetRunTimeVersion(this XDocument document)
		{
			return GetRunTimeVersionInternal(document);
		}

		public static Version GetDesignerVersion(this XDocument document)
		{
			// This lookup reads DesignerVersion, Application and Version, unlike the
			// designerVersion and version names the GetVersion fallback reads; any missing step
			// gives null.
			var rootElement = document.Element("FrontEndProject");

			if(rootElement == null)
			{
				return null;
			}

			var designerVersionElement = rootElement.Element("DesignerVersion");

			if(designerVersionElement == null)
			{
				return null;
			}

			var applicationElement = designerVersionElement.Element("Application");

			if(applicationElement == null)
			{
				return null;
			}

			var versionAttribute = applicationElement.Attribute("Version");

			if(versionAttribute == null)
			{
				return null;
			}

			Version result;

			if(!Version.TryParse(versionAttribute.Value, out result))
			{
				return null;
			}

			return result;
		}

		static int? GetRunTimeVersionInternal(XDocument document)
		{
			int result;

			if(Int32.TryParse(ReadProcessingInstructionValue(CssConstants.RunTimeVersionElementName, document), out result))
			{
				return result;
			}

			return GetRunTimeVersionFromRunTimeSettings(document);
		}

		static string ReadProcessingInstructionValue(string name, XDocument document)
		{
			var instruction = document.Nodes().OfType<XProcessingInstruction>().FirstOrDefault(p => p.Target == CssConstants.ProcessingInstructionName);

			if(instruction == null)
			{
				return null;
			}

			var parameters = instruction.Data.Split((char) Separators.PipeCharacter);

			foreach (var parameter in parameters)
			{
				var nameAndValue = parameter.Split((char) Separators.SpaceCharacter);

				// A parameter must split into exactly two parts, name and value; one whose value
				// holds the space separator splits into three and is skipped.
				if(nameAndValue.Length != 2)
				{
					continue;
				}

				if(nameAndValue[0] != name)
				{
					continue;
				}

				// The first matching pair wins, with DoubleQuoteCharacter marks trimmed from its
				// value; a later pair with the same name is ignored.
				return nameAndValue[1].Trim((char) Separators.DoubleQuoteCharacter);
			}

			return default;
		}

		static int? GetRunTimeVersionFromRunTimeSettings(XDocument document)
		{
			// Searches the whole tree; the first RunTimeVersion attribute on any matching element
			// is used.
			var runTimeVersionAttribute =
			document.Descendants("Peldevio.NULL.Statements.ApplicationFramework.Settings.RunTimeSettingsElement.RunTimeSettingsCustomList")
				.Attributes()
				.Where(a => a.Name == "RunTimeVersion")
				.Select(a => a.Value)
				.FirstOrDefault();

			int result;

			if(!Int32.TryParse(runTimeVersionAttribute, out result))
			{
				return default(int?);
			}

			return result;
		}

		static Version GetVersionFromProcessingInstruction(XDocument document)
		{
			var root = document.Element("FrontEndProject");

			if(root == null)
			{
				return new Version();
			}

			var versionElement = root.Element("designerVersion");

			if(versionElement == null)
			{
				return new Version();
			}

            // Unlike the TryParse calls elsewhere, new Version throws on a malformed value here.
            if (versionElement.Attribute("version") != null)
                return new Version(versionElement.Attribute("version").Value);

            var readontent = versionElement.ToString();
            // Searches the element's full text, children included, for a version=" marker, so a
            // version attribute on a child element is found too; the text up to the next
            // DoubleQuoteCharacter is parsed, again throwing if malformed.
            var args = readontent.Split(new[] { "version=\"" }, StringSplitOptions.RemoveEmptyEntries);

            if (args.Count() > 1)
            {
                string examineStr = args[1].Substring(0, args[1].IndexOf((char)Separators.DoubleQuoteCharacter));
                return new Version(examineStr);
            }
            else
            {
                return new Version();
            }
        }
	}
}
