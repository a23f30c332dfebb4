/*
 * Registers recipes as a cross-reference category through a MEF export. SupportsCreatingFinderFor
 * accepts a designer project item only if its designer type is Recipe and it contains an IRecipe.
 * CreateFinder then builds a finder that shares the lazy action service taken at construction.
 * Finding is offered, but rebinding and unpersisted validation are not.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

using Core.Api;
using Core.Api.CrossReference;
using Core.Api.CrossReference.Storage;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Recipe.CrossReference
{
	[Export(typeof(ICrossReferenceProvider))]
	internal sealed class RecipeCrossReferenceProvider : ICrossReferenceProvider
	{
		private readonly ILazy<IActionService> _actionService;

		public RecipeCrossReferenceProvider()
		{
			// Resolved once, so every finder created later shares this same lazy handle.
			this._actionService = ServiceContainerCF.GetServiceLazy<IActionService>();
		}

		#region Implementation of ICrossReferenceProvider

		public IEnumerable<XmlStorageMapping> AdditionalXmlStorageMapping
		{
			get
			{
				// An empty sequence, meaning recipes add no extra XML storage mappings.
				yield break;
			}
		}

		public string CategoryName
		{
			get
			{
				return Interfaces.CrossReferenceTypes.Recipe.ToString();
			}
		}

		public ICrossReferenceRebinder CreateCrossReferenceRebinder()
		{
			// This matches SupportsRebinding, which reports false.
			throw new NotSupportedException();
		}

		public ICrossReferenceFinder CreateFinder(ICrossReferenceItemSourceSignature signature)
		{
			return new RecipeCrossReferenceFinder(this._actionService);
		}

		public bool SupportsCreatingFinderFor(ICrossReferenceItemSourceSignature signature)
		{
			IDesignerProjectItem designerProjectItem = signature as IDesignerProjectItem;

			return
				designerProjectItem != null &&
				designerProjectItem.DesignerType == typeof(Recipe) &&
				designerProjectItem.ContainedObject is IRecipe;
		}

		public bool SupportsFinding
		{
			get { return true; }
		}

		public bool SupportsRebinding
		{
			get { return false; }
		}

		public bool SupportsUnpersistedValidation
		{
			get { return false; }
		}

		#endregion

	}
}
