/*
 * A plain list of IRecipeDataItem entries with no added members.
 */
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
	public class RecipeDataItems : List<IRecipeDataItem>
	{
	}
}
