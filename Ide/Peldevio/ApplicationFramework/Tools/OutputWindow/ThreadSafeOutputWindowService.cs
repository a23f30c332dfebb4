/*
 * Wraps another IOutputWindowService so Print and Clear can be called from any thread. When
 * PeldevioApplication reports that an invoke is required, each method re-runs itself through
 * InvokeSynchronized. Only the marshalled call forwards to the wrapped service.
 */
namespace Peldevio.ApplicationFramework.Tools.OutputWindow
{
    using Peldevio.ApplicationFramework.Common.Utilities;
    using global::Core.Utilities.Assertion;
    using Peldevio.ApplicationFramework.Interfaces;

    internal class ThreadSafeOutputWindowService : IOutputWindowService
    {
        private readonly IOutputWindowService core;

        public ThreadSafeOutputWindowService(IOutputWindowService core)
        {
            // Rejecting a null core here lets the forwarding calls use it without checks.
            Assert.IsNotNull(core, nameof(core));
            this.core = core;
        }

        public void Print(params string[] messages)
        {
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeSynchronized(() => Print(messages));
                return;
            }

            core.Print(messages);
        }

        public void Clear()
        {
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeSynchronized(Clear);
                return;
            }

            core.Clear();
        }
    }
}
