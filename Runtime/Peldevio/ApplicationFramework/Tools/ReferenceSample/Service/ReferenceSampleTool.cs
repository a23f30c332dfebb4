using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ReferenceSample.Service
{
    /// <summary>
    /// This is a minimal tool implementation which also handles a service. This is not mandatory but recommended.
    /// </summary>
    public class ReferenceSampleTool : ToolBase
    {
        protected ReferenceSampleService m_SampleService;

        /// <summary>
        /// Initializes the tool with all the services to its dependencies
        /// </summary>
        protected override void RegisterServices()
        {
            base.RegisterServices();

            // Register and initialize the tool specific services
            this.m_SampleService = new ReferenceSampleService();
            this.RegisterService<IReferenceSampleService>(this.m_SampleService);
        }

        /// <summary>
        /// Initialize the tool here
        /// </summary>
        protected override void Init()
        {
            base.Init();
            this.m_SampleService.Initialize();
        }
    }
}
