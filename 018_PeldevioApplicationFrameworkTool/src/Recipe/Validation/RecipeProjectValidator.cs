using System.ComponentModel.Composition;
using Core.Api.ProjectValidation;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager.Validation;

namespace Peldevio.ApplicationFramework.Tools.Recipe.Validation
{
	[Export(typeof(IProjectValidator))]
	internal sealed class RecipeProjectValidator : ItemDesignerProjectValidatorBase<IRecipe, IRecipeItem>
	{
		public override string GetConnectionString(IRecipeItem item)
		{
			return item.DataConnection;
		}

		public override string GetItemDescription(IRecipeItem item)
		{
			// item.Recipe is used without a check, so every item passed in must have a parent
			// recipe.
			return string.Format("Recipe '{0}' > Item '{1}' ", item.Recipe.Name, item.Name);
		}

		public override bool Validate()
		{
			bool result = base.Validate();

			// This runs after the base validation, and it checks every recipe even when an earlier
			// one has already failed, so all overfull recipes get reported.
			foreach( IRecipe recipe in GlobalReferenceService.GetObjects<IRecipe>(false) )
			{
				var varItems = recipe.GetObjects<IRecipeItem>();

				// An exact count of MaximumItemCountPerRecipe passes; only counts above it are
				// errors.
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
