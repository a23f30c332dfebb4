/*
 * Action object path provider that applies whenever an object path is given. It wraps the base
 * expression in a CodeDOM property reference named by the whole path, ignoring the object type.
 */
using System.CodeDom;

using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Design
{
    class DefaultActionObjectPathProvider : IActionObjectPathProvider
    {
        public bool UsePathProvider(string objectType, string objectPath)
        {
            return !string.IsNullOrEmpty(objectPath);
        }

        public CodeExpression CreateExpression(CodeExpression baseExpression, string objectType, string objectPath)
        {
            return new CodePropertyReferenceExpression(baseExpression, objectPath);
        }
    }
}
