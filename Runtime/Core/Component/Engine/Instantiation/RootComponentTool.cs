/*
 * Registers one RootComponentService instance under both IRootComponentService and
 * IRootComponentServiceSetup, so consumers and setup code share the same events and state. The
 * tool's own Init, Run and Stop hooks do nothing.
 */
#region using directive


using Core.Component.Api.Instantiation;
using Core.Engine.Utilities;

#endregion using directive

namespace Core.Component.Engine.Instantiation
{
    public sealed class RootComponentTool : Tool
    {
        protected override void RegisterServices()
        {
            var rootComponentService = new RootComponentService();
            RegisterService<IRootComponentService>(rootComponentService);
            RegisterService<IRootComponentServiceSetup>(rootComponentService);
        }

        protected override void Init()
        {
        }

        protected override void Run()
        {
        }

        protected override void Stop()
        {
        }
    }
}

/* RootComponentTool.cs */
