/*
 * Declared as a class with no members, so its instances carry no state.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public class IDesignerHostTransaction
    {

    }
}
