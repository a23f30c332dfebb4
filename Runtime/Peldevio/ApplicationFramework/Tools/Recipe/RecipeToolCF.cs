using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
    /// <summary>
    /// A tool for creating Recipe Service for configuring Recipe
    /// </summary>
    public class RecipeToolCF : ToolBase
    {
        private RecipeServiceCF m_RecipeService;

        public RecipeToolCF()

        {
            Name = "Recipe_Service;";
        }

        /// <summary>
        /// Registers recipe services
        /// </summary>
        protected override void RegisterServices()
        {
            base.RegisterServices();
            m_RecipeService = new RecipeServiceCF();
            RegisterService<IRecipeServiceCF>(m_RecipeService);
        }
    }
}
