/*
 * Makes the binding service available as a tool service; its Init, Run and Stop hooks do nothing.
 */
namespace Core.Controls.Engine
{
    using Core.Controls.Api.Bindings;
    using Core.Engine.Utilities;
    using Core.Controls.Engine.Bindings;

    /// <summary>
    /// Controls tool
    /// </summary>
    public class ControlsTool : Tool
    {
        /// <inheritdoc/>
        protected override void RegisterServices()
        {
            // Construction is deferred to the factory delegate, and the service it builds starts
            // with no providers registered.
            this.RegisterServiceLazy<IBindingService>(() => new BindingService());
        }

        /// <inheritdoc/>
        protected override void Init()
        {
        }

        /// <inheritdoc/>
        protected override void Run()
        {
        }

        /// <inheritdoc/>
        protected override void Stop()
        {
        }
    }
}
