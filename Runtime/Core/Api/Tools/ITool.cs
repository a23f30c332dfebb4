/*
 * Declares a named tool with an owning service container, an initialization event and check, and
 * RegisterServices, Init, Run and Stop calls.
 */
using Core.Api.Service;
using System;

namespace Core.Api.Tools
{
    public interface ITool
    {
        string Name { get; }

        event EventHandler<ToolEventArgs> Initialized;

        bool IsInitialized();

        /// <summary>
        ///   Gets or sets the owner
        /// </summary>
        IServiceContainerCF Owner { get; set; }

        void RegisterServices();

        void Init();

        void Run();

        void Stop();
    }
}
