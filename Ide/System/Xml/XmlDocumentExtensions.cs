/*
 * Stamps XML documents with a "peldevio" processing instruction that records this library's
 * assembly version and the converter version, along with a UTF-8 XML declaration. The instruction
 * data is computed once, when the type is first initialised, from whatever converter service
 * exists at that moment. ChangeOrAddPeldevioVersion either rewrites an existing instruction or
 * inserts both nodes at the front of the document.
 */
using System.Reflection;

using Core.Api.Service;

using Peldevio.ApplicationFramework.Interfaces;

namespace System.Xml
{
	public static class XmlDocumentExtensions
	{
		private static Version LibraryVersion
		{
			get
			{
				return Assembly.GetExecutingAssembly().GetName().Version;
			}
		}

		private static Version ConverterVersion
		{
			get
			{
				var service = ServiceContainerCF.GetServiceSafe<IXmlConverterService>();
				// With no converter service registered, the converter version is written as "0.0".
				if (service == null)
				{
					return new Version();
				}

				return service.LastConverterVersion;
			}
		}

		private static readonly string peldevioProcessingInstructionData =
			string.Format("{0}=\"{1}\"", "version", LibraryVersion) +
			string.Format(" {0}=\"{1}\"", "converterversion", ConverterVersion);

		public static void AddPeldevioProcessingInstructionTarget(this XmlDocument document)
		{
			var instruction = CreatePeldevioProcessingInstruction(document);

			document.AppendChild(instruction);
		}

		public static void AddXmlDeclaration(this XmlDocument document)
		{
			var declaration = CreateXmlDeclaration(document);

			document.AppendChild(declaration);
		}

		public static void ChangeOrAddPeldevioVersion(this XmlDocument document)
		{
			// Only direct children of the document are searched. The first "peldevio" instruction found
			// gets its data replaced, and any later ones are left as they are.
			foreach (XmlNode node in document.ChildNodes)
			{
				var instruction = node as XmlProcessingInstruction;
				if (instruction == null)
				{
					continue;
				}

				if (instruction.Target == "peldevio")
				{
					instruction.Data = peldevioProcessingInstructionData;
					return;
				}
			}

			// The instruction is inserted first, so the declaration prepended afterwards ends up
			// ahead of it. If a declaration already leads, the instruction goes right after it and
			// no second declaration is added.
			AddPeldevioProcessingInstructionInFront(document);
			AddXmlDeclarationInFront(document);
		}

		private static void AddXmlDeclarationInFront(this XmlDocument document)
		{
			// Only the very first child is checked.
			var declaration = document.FirstChild as XmlDeclaration;
			if (declaration != null)
			{
				return;
			}

			declaration = CreateXmlDeclaration(document);

			document.PrependChild(declaration);
		}

		private static void AddPeldevioProcessingInstructionInFront(this XmlDocument document)
		{
			var instruction = CreatePeldevioProcessingInstruction(document);

			if (document.FirstChild is XmlDeclaration)
			{
				document.InsertAfter(instruction, document.FirstChild);
			}
			else
			{
				document.PrependChild(instruction);
			}
		}

		private static XmlProcessingInstruction CreatePeldevioProcessingInstruction(XmlDocument document)
		{
			return document.CreateProcessingInstruction("peldevio", peldevioProcessingInstructionData);
		}

		private static XmlDeclaration CreateXmlDeclaration(XmlDocument document)
		{
			// The empty standalone value leaves out the standalone attribute, and the encoding is
			// written as UTF-8's body name.
			return document.CreateXmlDeclaration("1.0", Text.Encoding.UTF8.BodyName, string.Empty);
		}
	}
}
