/*
 * Renames a structured tag instance and rewrites every cross reference that points at the instance
 * or at any tag beneath it. TryRename checks the object's type, puts a leading "/" on the current
 * name, validates the new name and asks the cross-reference rename service whether to go on. Only
 * then does Rename change the instance and its mapping. It builds one list of paths under the old
 * name and one under the new name, pairs them by address descriptor, and updates the references
 * for each pair. Subscribers are told about the change only after a rename succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.CrossReference;
using Core.Api.Service;
using Core.Api.Utilities;
using JetBrains.Annotations;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.CrossReference;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Services;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;

namespace Peldevio.ApplicationFramework.Tools.StructuredTag.Misc
{
	public class StructuredTagRootRenamer : IStructuredTagRootRenamer
	{
		private readonly ILazy<ICrossReferenceRenameService> renamerByCrossReferenceService;
		private readonly Lazy<IStructuredTagService> structuredTagService;
		private readonly ILazy<IMessageBoxServiceIde> messageBoxService;
		private readonly ILazy<ICrossReferenceService> crossRefrenceService;
		private readonly ILazy<ITagChangedNotificationServiceCF> tagChangedNotificationService;

		/// <summary>
		/// Only the tag service comes from the caller; the other four services are resolved lazily
		/// from ServiceContainerCF.
		/// </summary>
		public StructuredTagRootRenamer([NotNull] Lazy<IStructuredTagService> structuredTagService) : this(
			ServiceContainerCF.GetServiceLazy<ICrossReferenceRenameService>(),
			structuredTagService,
			ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>(),
			ServiceContainerCF.GetServiceLazy<ICrossReferenceService>(),
			ServiceContainerCF.GetServiceLazy<ITagChangedNotificationServiceCF>())
		{
		}

		public StructuredTagRootRenamer([NotNull] ILazy<ICrossReferenceRenameService> renamerByCrossReferenceService,
			[NotNull] Lazy<IStructuredTagService> structuredTagService,
			[NotNull] ILazy<IMessageBoxServiceIde> messageBoxService,
			[NotNull] ILazy<ICrossReferenceService> crossRefrenceService,
			[NotNull] ILazy<ITagChangedNotificationServiceCF> tagChangedNotificationService)
		{
			this.renamerByCrossReferenceService = renamerByCrossReferenceService;
			this.structuredTagService = structuredTagService;
			this.messageBoxService = messageBoxService;
			this.crossRefrenceService = crossRefrenceService;
			this.tagChangedNotificationService = tagChangedNotificationService;
		}

		public bool TryRename(object objectToRename, string newName)
		{
			if (!(objectToRename is IStructuredTagInstance instance))
			{
				return false;
			}

			// Cross-reference full names start at "/", so "Motor" is compared as "/Motor", while
			// "/Motor" stays as it is.
			var currentInstanceName = instance.Name;
			if (!currentInstanceName.StartsWith("/"))
			{
				currentInstanceName = "/" + instance.Name;
			}

			// The name is validated before anything changes, so a rejected name shows an error and
			// leaves the instance untouched.
			if (!structuredTagService.Value.IsValidNewName(newName, global::Peldevio.ApplicationFramework.Tools.Utilities.NamingContextFactory.NoNamingContext, true))
			{
				messageBoxService.Value.Show(
					string.Format(TextsIde.ReservedNameErrorMessage, newName),
					TextsIde.Rename,
					PeldevioMessageBoxButtons.Ok,
					PeldevioMessageBoxIcon.Error,
					PeldevioDialogResult.Ok);
				return false;
			}

			// A false answer here cancels the rename with no changes made and no notification
			// fired.
			if (!ShouldUpdate(instance, currentInstanceName))
			{
				return false;
			}

			Rename(instance, newName, currentInstanceName);
			tagChangedNotificationService.Value.FireStructuredTagsChanged();
			return true;
		}

		private bool ShouldUpdate(IStructuredTagInstance instance, string oldName)
		{
			// The rename service gets the old name and a lookup. Given a name, the lookup returns
			// the structured tag references whose SourceFullName equals any path in this
			// instance's tree rooted at that name.
			return renamerByCrossReferenceService.Value.NameShouldBeUpdated<ICrossReferenceItem>(
				oldName,
				readName => RetrieveCrossReferences().Where(EqualsSourceFullName(instance, readName)),
				CrossReferenceTypes.StructuredTag.ToString());
		}

		private IEnumerable<ICrossReferenceItem> RetrieveCrossReferences()
		{
			// References of both the StructuredTag and the StructuredTagRoot kinds are queried
			// again on every call, with nothing cached.
			return crossRefrenceService.Value.GetReferences<ICrossReferenceItem>(
				CrossReferenceTypes.StructuredTag.ToString(),
				CrossReferenceTypes.StructuredTagRoot.ToString());
		}

		private static Func<ICrossReferenceItem, bool> CrossReferenceMatchesOldName(string oldName)
		{
			// This is an exact string comparison, so "/motor" does not match "/Motor".
			return reference => reference.SourceFullName == oldName;
		}

		public bool CanRename(object objectToRename) => objectToRename is IStructuredTagInstance;

		private void Rename(IStructuredTagInstance instance, string newName, string oldName)
		{
			// If the instance has no mapping, this list stays empty and no cross references are
			// rewritten.
			IList<AddressDescriptorPath> oldPaths = new List<AddressDescriptorPath>();
			Func<string, IEnumerable<ICrossReferenceItem>> findCrossReferenceMatchingOldName =
				CrossReferenceMatchingOldName;
			{
				instance.Name = newName;
				if (instance.InstanceMapping != null)
				{
					// Old paths are built from the old root name, which the caller passed in, so
					// setting instance.Name first does not affect them.
					oldPaths = RetrievePossibleInstancesPathMappings(instance.InstanceMapping, oldName);
					instance.InstanceMapping.Name = newName;
				}
				// The new root gets the same leading "/" that the old name was given, so paired
				// paths differ only in their root part.
				var newPaths =
					RetrievePossibleInstancesPathMappings(instance.InstanceMapping, "/" + instance.Name);
				RenameAllCrossReferences(oldPaths, newPaths, findCrossReferenceMatchingOldName);
			}
		}

		private void RenameAllCrossReferences(IEnumerable<AddressDescriptorPath> oldPaths,
			IEnumerable<AddressDescriptorPath> newPaths,
			Func<string, IEnumerable<ICrossReferenceItem>> findCrossReferenceMatchingOldName)
		{
			foreach (var oldAddressDescriptorCombination in oldPaths)
			{
				var oldPath = oldAddressDescriptorCombination.Path;
				// Paths are paired by comparing address descriptors with ==. For interface-typed
				// values that is reference equality, so both lists must hold the same descriptor
				// objects.
				var newPathForAddressDescriptor =
					newPaths.FirstOrDefault(path => path.AddressDescriptor == oldAddressDescriptorCombination.AddressDescriptor);

				// If an old path has no counterpart under the new name, it is skipped and its
				// references stay as they are.
				if (newPathForAddressDescriptor == null)
				{
					continue;
				}

				var newPath = newPathForAddressDescriptor.Path;
				renamerByCrossReferenceService.Value.UpdateNameByCrossReferences<ICrossReferenceItem>(oldPath, newPath,
					findCrossReferenceMatchingOldName, CrossReferenceTypes.StructuredTag.ToString(),
					CrossReferenceTypes.StructuredTagRoot.ToString());
			}
		}

		/// <summary>
		/// Computes all possible paths for the InstanceMapping.
		/// </summary>
		private IList<AddressDescriptorPath> RetrievePossibleInstancesPathMappings([NotNull] IStructuredTagInstanceMapping instanceMapping,
			[NotNull] string parentPath)
		{
			// With parentPath "/Motor", this returns child paths such as "/Motor/Speed", and the
			// root's own entry for "/Motor" is appended after them.
			var possibleNewNames = RetrievePossibleInstancesPathMappingsRecursive(instanceMapping, parentPath);

			possibleNewNames.Add(
				new AddressDescriptorPath(
					instanceMapping.AddressDescriptor,
					parentPath));

			return possibleNewNames;
		}

		/// <summary>
		/// Recursively computes all possible paths for the InstanceMapping.
		/// </summary>
		private IList<AddressDescriptorPath> RetrievePossibleInstancesPathMappingsRecursive(
			[NotNull] IStructuredTagInstanceMapping instanceMapping,
			[NotNull] string parentPath)
		{
			// The data items of this level come first, each at parentPath plus "/" plus the item
			// name. Each nested structured tag then adds its own path followed by all paths
			// beneath it. For example, an item Speed and a struct Axis holding Pos give
			// "/Motor/Speed", "/Motor/Axis" and "/Motor/Axis/Pos".
			var namesForGlobalDataItems = instanceMapping.GlobalDataItemMappings
				.Select(
					item =>
						new AddressDescriptorPath(item.AddressDescriptor, parentPath + "/" + item.Name))
				.ToList();
			foreach (var structuredTagMapping in instanceMapping.StructuredTagMappings)
			{
				var newParentPath = parentPath + "/" + structuredTagMapping.Name;
				namesForGlobalDataItems.Add(
					new AddressDescriptorPath(structuredTagMapping.AddressDescriptor, newParentPath));
				namesForGlobalDataItems.AddRange(
					RetrievePossibleInstancesPathMappingsRecursive(structuredTagMapping, newParentPath));
			}

			return namesForGlobalDataItems;
		}

		private IEnumerable<ICrossReferenceItem> CrossReferenceMatchingOldName(string oldName)
		{
			return RetrieveCrossReferences().Where(CrossReferenceMatchesOldName(oldName));
		}

		private Func<ICrossReferenceItem, bool> EqualsSourceFullName(IStructuredTagInstance instance, string readName)
		{
			// The full path list is rebuilt for each reference that is tested, so the cost grows
			// with the number of references times the size of the mapping.
			return reference => RetrievePossibleInstancesPathMappings(
				       instance.InstanceMapping,
				       readName)
			       .Any(descriptorPath => reference.SourceFullName == descriptorPath.Path);
		}

		/// <summary>
		/// Holds one address descriptor together with the full path it has under a given root name.
		/// </summary>
		private class AddressDescriptorPath
		{
			public IAddressDescriptor AddressDescriptor { get; }
			public string Path { get; }

			public AddressDescriptorPath(IAddressDescriptor addressDescriptor, string path)
			{
				AddressDescriptor = addressDescriptor;
				Path = path;
			}
		}
	}
}
