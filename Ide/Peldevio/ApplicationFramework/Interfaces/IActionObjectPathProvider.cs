using System.CodeDom;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Turns an action's object path into the generated expression that reaches the object from
    /// the action's target (an action method names its provider type; without one the path is a
    /// property of the target).
    /// </summary>
    public interface IActionObjectPathProvider
    {
        bool UsePathProvider(string objectType, string objectPath);

        CodeExpression CreateExpression(CodeExpression baseExpression, string objectType, string objectPath);
    }
}
