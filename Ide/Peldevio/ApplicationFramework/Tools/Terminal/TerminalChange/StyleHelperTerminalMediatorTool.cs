namespace Peldevio.ApplicationFramework.Tools.Terminal.TerminalChange
{
    using System;
    using Core.Api.DI;
    using Core.Api.ProjectTarget;
    using Core.Api.Utilities;
    using Peldevio.ApplicationFramework.Common.Graphics.Controls;
    using Peldevio.ApplicationFramework.Common.Tools;

    /// <summary>
    /// Sets the terminal group in the style helper component.
    /// </summary>
    [PeldevioTool]
    internal sealed class StyleHelperTerminalMediatorTool : ToolBaseIde
    {
        /// <summary>
        /// Resolved in Init rather than the constructor, so the target service is first used there.
        /// </summary>
        private readonly ILazy<ITargetService> targetServiceaLzy;

        /// <summary>
        /// Initializes a new instance of the <see cref="StyleHelperTerminalMediatorTool"/> class.
        /// </summary>
        public StyleHelperTerminalMediatorTool()
        {
            this.targetServiceaLzy = GetServiceLazy<ITargetService>();
        }

        /// <summary>
        /// Subscribes to terminal changes of the current target.
        /// </summary>
        protected override void Init()
        {
            // Subscribed before base.Init so the style group is set from the current terminal
            // before anything later in init runs.
            Subscribe(this.targetServiceaLzy.Value);
            base.Init();
        }

        private static void Subscribe(ITargetService targetService)
        {
            // Applies the current terminal at once, since TerminalChanged fires only on later
            // changes.
            SetTerminalGroup(targetService.CurrentTargetInfo.TerminalDescription);
            // The handler is never removed, so the subscription lasts as long as the target info
            // object.
            targetService.CurrentTargetInfo.TerminalChanged += (_, e) => SetTerminalGroup(e.TerminalDescription);
        }

        private static void SetTerminalGroup(ITerminalDescription terminalDescription)
        {
            // A null description leaves the previous terminal group in place.
            if (terminalDescription == null)
            {
                return;
            }

            StyleHelper.CurrentTerminalGroup = terminalDescription.CastTo<Interfaces.ITerminal>().TerminalGroup;
        }
    }
}
