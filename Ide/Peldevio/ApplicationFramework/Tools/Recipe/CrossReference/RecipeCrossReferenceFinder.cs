/*
 * Supplies the recipe cross-reference finder, which adds no behaviour of its own and passes the
 * lazily resolved action service to its data-item base.
 */
using Core.Api.CrossReference;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;

namespace Peldevio.ApplicationFramework.Tools.Recipe.CrossReference
{
	internal sealed class RecipeCrossReferenceFinder : DataItemCrossReferenceFinder
	{
		#region Construction

		public RecipeCrossReferenceFinder(ILazy<IActionService> actionService)
			: base(actionService)
		{
		}

		#endregion
	}
}
