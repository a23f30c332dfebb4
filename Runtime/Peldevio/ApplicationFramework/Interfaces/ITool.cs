/*
 * Life cycle of a tool: it registers services, is initialized, runs and stops, and it raises
 * Initialized.
 */
using Peldevio.ApplicationFramework.Attributes;


namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The handler receives the tool that raised the event.
    /// </summary>
    public delegate void IToolEventHandler(ITool beTool);

    public interface ITool
    {
        event IToolEventHandler Initialized;

        string Name { get; set; }
        object Owner { get; set; }
        void RegisterServices();
        void Init();
        void Run();
        void Stop();
        bool IsInitialized();
    }
}
