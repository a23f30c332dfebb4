/*
 * Builds the tool manager. It asserts the application is non-null, registers it in the shared
 * service container under ICoreApplication, then hands it, the runtime flag and the tools XML path
 * to ToolManager2.
 */
using Core.Api.Application;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Utilities.Assertion;
using System.Diagnostics.CodeAnalysis;

namespace Core.Engine.Application
{
    public class ApplicationEngineCe
    {
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public IToolManager CreateToolManager(
            bool isRuntime,
            ICoreApplication coreApplication,
            string toolsXmlFile)
        {
            Assert.IsNotNull(coreApplication, "The value cannot be null");

            ServiceContainerCF.Instance
                .AddService(typeof(ICoreApplication), coreApplication);

            return new ToolManager2(isRuntime, coreApplication, toolsXmlFile);
        }
    }
}
