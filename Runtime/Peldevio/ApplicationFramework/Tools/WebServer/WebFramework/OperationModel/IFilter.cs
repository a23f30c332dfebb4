/*
 * Decides whether an operation applies to the current request context.
 */
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.OperationModel
{
    public interface IFilter
    {
        bool IsMatch(IOperation operation, ICommunicationContext context);
    }
}
