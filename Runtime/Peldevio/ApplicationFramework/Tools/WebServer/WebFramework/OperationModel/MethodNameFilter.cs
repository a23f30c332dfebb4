/*
 * Matches an operation when its upper-cased method name begins with the request method, so GetUser
 * matches GET.
 */
#region

using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;

#endregion

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.OperationModel {
    public class MethodNameFilter : IFilter {
        public bool IsMatch(IOperation operation, ICommunicationContext context) {
            return operation.Name.ToUpper().StartsWith(context.Request.Method);
        }
    }
}
