/*
 * Writes an XML file that maps screen IDs to screen names, at a path derived from the current
 * target's project path. CreateScreenIDXmlFile creates the folder, collects the entries through
 * GetScreenIDInformation and serializes them as a List of ScreenIDInformation. The output goes
 * through a WriteOnDiffHandler created for that path. Entries come from the cross reference
 * service, and items without an ID are dropped.
 */
namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenId
{
	/// <summary>
	///      Creates the screen ID's xml file, which maps the screen ID's to screen names.
	/// </summary>
	public class ScreenIDsXmlFileWriter
	{
		private readonly global::Core.Api.ProjectTarget.ITargetService targetService;

		public ScreenIDsXmlFileWriter( global::Core.Api.ProjectTarget.ITargetService targetService )
		{
			this.targetService = targetService;
		}

		public ScreenIDsXmlFileWriter()
			:this(global::Core.Api.Service.ServiceContainerCF.GetService<global::Core.Api.ProjectTarget.ITargetService>())
		{
		}

		public void CreateScreenIDXmlFile()
		{
			// The path is computed outside the try block, so a failure here is not wrapped in
			// ApplicationException.
			string filePath = global::Peldevio.ApplicationFramework.Tools.Screen.ScreenManagerIdeTool.ScreenIDsXmlFilePath(targetService.CurrentTargetInfo.ProjectPath);
			
			try
			{
				// Creates the output folder if it is absent; an existing folder is left as it is.
				global::System.IO.Directory.CreateDirectory(global::System.IO.Path.GetDirectoryName(filePath));
				var screenIds = GetScreenIDInformation();
				var worker = new global::System.Xml.Serialization.XmlSerializer( typeof(global::System.Collections.Generic.List<ScreenIDInformation>));
				// The serializer writes to the handler's temporary path, not to filePath, and the
				// inner using closes the writer before the handler is disposed.
				using (var output = global::Peldevio.ApplicationFramework.Tools.Build.OutputGeneration.WriteOnDiffHandler.Create(filePath))
				using (global::System.IO.TextWriter writer = new global::System.IO.StreamWriter(output.TempFilePath))
				{
					worker.Serialize(writer, screenIds);
					writer.Close();
				}
			}
			catch ( global::System.Exception ex )
			{
				// Any failure inside the try block is rethrown as an ApplicationException with the
				// original as its inner exception.
				throw new global::System.ApplicationException( "Unable to unload Tag Database", ex );
			}
		}

		private global::System.Collections.Generic.List<ScreenIDInformation> GetScreenIDInformation()
		{
			var helper = new global::System.Collections.Generic.List<ScreenIDInformation>();

			// Resolved from the container on each call instead of being injected like the target
			// service.
			var crossReferenceService = global::Core.Api.Service.ServiceContainerCF.GetService<global::Core.Api.CrossReference.ICrossReferenceService>();
			// Only references of the screen ID cross reference type are requested, selected by the
			// enum value's name.
			foreach (global::Peldevio.ApplicationFramework.Interfaces.IScreenIDCrossReferenceItem item in crossReferenceService.GetReferences<global::Peldevio.ApplicationFramework.Interfaces.IScreenIDCrossReferenceItem>(global::Peldevio.ApplicationFramework.Interfaces.CrossReferenceTypes.ScreenIDReferenceItem.ToString()))
			{
				// Null items and items with no ScreenID are skipped, so every entry has an ID. The
				// list can be empty, and an empty list is still serialized and written.
				if (item != null)
				{
					if (item.ScreenID != null)
					{
						helper.Add(new ScreenIDInformation(item.ScreenID.Value, item.ScreenName));
					}
				}
			}

			return helper;
		}
	}
}
