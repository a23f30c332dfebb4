using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The items of a recipe, one a column of its table.
    /// </summary>
    public interface IRecipeItems : IList<IRecipeItem>
    {
    }
}
