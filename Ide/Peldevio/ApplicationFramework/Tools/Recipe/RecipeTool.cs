/*
 * Tool named RecipeTool that, after the base registrations, creates one RecipeService, keeps it in
 * a field and registers it under IRecipeServiceCF.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
    public class RecipeTool : ToolBase
    {
        private RecipeService _RecipeService;

        public RecipeTool()
        {
            // The name is set in the constructor, so it is in place before any base initialisation
            // runs.
            Name = "RecipeTool";
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();

            this._RecipeService = new RecipeService();

            base.RegisterService<IRecipeServiceCF>(this._RecipeService);
        }
    }
}
