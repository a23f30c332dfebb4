using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Resources
{
    /// <summary>
    /// Texts of the action editors' designer parts, looked up by name in the IDE's texts.
    /// </summary>
    public static class ActionsDesignerStrings
    {
        /// <summary>The recipe action editor's "select a field" entry.</summary>
        public static string RecipeActionEditor_SelectFieldName
        {
            get { return TextsIde.ResourceManager.GetString("RecipeActionEditor_SelectFieldName", TextsIde.Culture); }
        }
    }
}
