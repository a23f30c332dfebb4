namespace Peldevio.ApplicationFramework.Interfaces
{
	/// <summary>
	/// Which file dialog operation is requested: load, save or delete.
	/// </summary>
	public enum DialogKind
	{
		Load,
		Save,
		Delete,
		// The names the recipe uses for the same dialogs.
		LoadRecipe = Load,
		SaveRecipe = Save,
		DeleteRecipe = Delete,
		// The field dialogs of the recipe actions (recipe, dynamic value, value list).
		Recipe = 3,
		Dynamic = 4,
		List = 5
	}
}
