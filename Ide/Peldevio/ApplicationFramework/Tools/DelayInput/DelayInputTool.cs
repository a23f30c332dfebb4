/*
 * Creates one delay-input service when the tool registers its services, publishes it under
 * IDelayInputService, and starts it when the tool runs, before the base run logic.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.DelayInput
{
    public class DelayInputTool : DelayInputToolCF
    {
        private IDelayInputService _service;
        protected override void RegisterServices()
        {           
            _service = new DelayInputService();
            RegisterService<IDelayInputService>(_service);
        }

        protected override void Run()
        {
            // Needs RegisterServices to have run first; otherwise _service is still null here.
            _service.Start();
            base.Run();
        }
    }
}
