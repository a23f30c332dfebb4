/*
 * An invocable operation with named inputs and a check that all of them are valid; Invoke returns
 * its result.
 */
namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.OperationModel
{
    using System.Collections.Generic;

    public interface IOperation
    {
        IEnumerable<IInputMember> Inputs { get; }
        bool IsAllInputValid { get; }
        string Name { get; }
        object Invoke();
    }
}
