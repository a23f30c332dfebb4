/*
 * Refreshes a controller's structured tags from its server and saves the project. A
 * cross-reference lookup is built before the browse and import, then applied through
 * RemapCrossReferences after Import, so the mapping is captured from the project as it was before
 * the import. Services are resolved from ServiceContainerCF on each call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation;

namespace Peldevio.ApplicationFramework.Tools.ControllerManager.ServerBrowseProvider.Synchronization;

public class StructuredTagSynchronizer
	{
		private readonly IDataSourceContainer controller;

		public StructuredTagSynchronizer(IDataSourceContainer controller)
			=> this.controller = controller;

		public async Task SynchronizeAsync()
			{
			var projectManager = ServiceContainerCF.GetService<IProjectManager>();

			var crossReferenceMapping = new StructuredTagCrossReferenceMapper(controller.OpcUaNamespaceNameBrowseNameSeparator);
			// Must run before Import so the lookup holds the references that existed before it.
			var xReferenceLookupDictionary = crossReferenceMapping.CreateCrossreferenceLookup();

			var serverBrowser = ServiceContainerCF
					.GetService<IServerBrowserFactory>()
					.CreateServerBrowser(controller, true, true);

			var tagExport = await serverBrowser.BrowseAsync(false);
			// Copies the browse result into a list so Import receives an array.
			var tagReferenceList = new List<ITagImportReference>();
			foreach (var tagReference in tagExport)
				{
				tagReferenceList.Add(tagReference);
				}

			var importedTags = tagReferenceList.ToArray();
			serverBrowser.Import(importedTags);
			crossReferenceMapping.RemapCrossReferences(xReferenceLookupDictionary);
			projectManager.SaveProject(null);
			}
		}
