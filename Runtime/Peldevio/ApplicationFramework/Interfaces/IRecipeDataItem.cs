/*
 * Pairs a recipe title name with the runtime value stored under it.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IRecipeDataItem
    {
        string RecipeTitleName { get; set; }
        object RuntimeData { get; set; }
    }
}
