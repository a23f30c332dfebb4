/*
 * Tool named "Led" that registers a new LedService as the ILedService, after the base class has
 * run its own initialization and service registration.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Leds
{
	[Core.Api.DI.PeldevioTool]
    public class LedTool : ToolBaseIde
    {
        protected override void Init ()
        {
            base.Init();
            this.Name = "Led";
        }

        protected override void RegisterServices ()
        {
            base.RegisterServices();
            this.RegisterService <ILedService> (new LedService ());
        }
    }
}
