using System;
using System.Windows.Media;
using Core.Api.ProjectTarget;
using ApTarget = Core.Api.Platform.TargetPlatform;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Metadata describing an action type for pickers and editors.
    /// </summary>
    public interface IActionInfo
    {
        string Name { get; set; }
        string ActionName { get; }
        string MemberName { get; }
        string Description { get; set; }
        string GroupName { get; set; }
        Type ActionType { get; }
        ImageSource Image { get; }
        string ImagePath { get; set; }
        bool Default { get; set; }
        Type EditorType { get; set; }
        bool TargetDeviceDependent { get; set; }
        /// <summary>
        /// Tells whether the action is supported; the target service and target flags are the
        /// likely input.
        /// </summary>
        bool IsSupported();

        ApTarget[] SupportedTargets { get; set; }
        /// <summary>
        /// Write-only; it is injected rather than read back.
        /// </summary>
        ITargetService TargetService { set; }
        bool KeyPanelIsSupported { get; set; }
        bool HeadlessIsSupported { get; set; }
        /// <summary>
        /// Whether a user's event triggers the action (IActionService.GetAllSupportedUserTriggeredActions).
        /// </summary>
        bool IsUserTriggered { get; }
        /// <summary>Whether the action, as configured, can stay on the given terminal (the target change service asks before removing it).</summary>
        bool CanActionExistAsConfiguredOnTerminal(Core.Api.Actions.Interfaces.IAction action, ITerminal terminal);
    }
}
