/*
 * One named, typed input of an operation. It is set from an object or parsed from a string,
 * records whether it has been set, and each Try method reports success.
 */
using System;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.OperationModel
{
    public interface IInputMember
    {
        string Name { get; }
        Type InputType { get;  }
        object Value { get; }
        bool HasBeenSet { get; set; }

        bool TrySet(object value);
        bool TrySetFromString(string parameterName, string stringValue);
    }
}
