using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.RuntimeControl;
using Core.Api.RuntimeControl;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
    /// <summary>
    /// Runtime Tool providers required for creating runtime tools
    /// </summary>
    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class RecipeToolProvider : RuntimeToolBase<RecipeToolCF, RecipeTool>
    {
    }
}
