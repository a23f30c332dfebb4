using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
	/// <summary>
	/// Allows for databinding
	/// </summary>
	public class RecipeFields : BindingList<RecipeField>
	{
	}
}
