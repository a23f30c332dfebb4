/*
 * Shows the property grid and refreshes its selected object.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IPropertyGridService
    {
        void ShowPropertyGrid();

        void RefreshSelectedObject();
    }
}
