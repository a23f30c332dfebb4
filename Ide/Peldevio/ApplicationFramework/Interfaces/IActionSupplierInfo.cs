/*
 * Pairs an action list with its target object and property path.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IActionSupplierInfo
    {
        ActionList Actions { get; }
        object TargetObject { get; }
        string PropertyPath { get; }
    }
}
