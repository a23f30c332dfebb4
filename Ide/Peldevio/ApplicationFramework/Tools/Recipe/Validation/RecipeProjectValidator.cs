/*
 * Checks recipes during project validation. Its two overrides give the base class each item's data
 * connection and a description naming the recipe and the item. Validate then adds a per-recipe
 * limit on the number of items. Every recipe from the global reference service is counted, and
 * each one over the limit adds an error and fails the result without ending the loop.
 */
using System.ComponentModel.Composition;
using Core.Api.ProjectValidation;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager.Validation;

namespace Peldevio.ApplicationFramework.Tools.Recipe.Validation
{
	[Export(typeof(IProjectValidator))]
	internal sealed class RecipeProjectValidator : ItemDesignerProjectValidatorBase<IRecipe, IRecipeItem>
	{
		// The recipe item limit the application's constants hold.
		private const int MaximumItemCountPerRecipe = Peldevio.ApplicationFramework.Common.Constants.ApplicationConstantsCF.MaxNumberOfRecipeItems;

		// The base's two abstract members, joined to this validator's names by their use.
		public override string __na6e6d93557fd8f8dac766a7b(IRecipeItem item) => GetConnectionString(item);

		public override string __nbc4142b606ddbf000b649052(IRecipeItem item) => GetItemDescription(item);

		public string GetConnectionString(IRecipeItem item)
		{
			return item.DataConnection;
		}

		public string GetItemDescription(IRecipeItem item)
		{
			// Example: recipe 'Batch' with item 'Temp' gives "Recipe 'Batch' > Item 'Temp' ",
			// including the trailing space.
			return string.Format("Recipe '{0}' > Item '{1}' ", item.Recipe.Name, item.Name);
		}

		public override bool Validate()
		{
			// The base result is kept so that a base failure is not overwritten when the count
			// check passes.
			bool result = base.Validate();

			foreach( IRecipe recipe in GlobalReferenceService.GetObjects<IRecipe>(false) )
			{
				var varItems = SubItems.GetObjects(recipe as ISubItems, typeof(IRecipeItem));

				if( varItems.Length > MaximumItemCountPerRecipe )
				{
					ErrorListService.AddNewCompilerError(
						string.Format(Resources.Texts.TextsIde.ValidationErrorTooManyRecipeItems, varItems.Length,
						              recipe.Name, MaximumItemCountPerRecipe), false);

					result = false;
				}
			}

			return result;
		}
	}
}
