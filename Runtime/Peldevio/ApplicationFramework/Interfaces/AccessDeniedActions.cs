using System;
using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Enum of action to take when an unauthorized user requests a command
    /// </summary>
    public enum AccessDeniedActions
    {
        /// <summary>
        /// None
        /// </summary>
        [EnumDisplayName("AccessDeniedActionsNone", "AccessDeniedActionsNoneDescription")]
        None,
        /// <summary>
        /// Show security login dialog
        /// </summary>
        [EnumDisplayName("AccessDeniedActionsShowLoginDialog", "AccessDeniedActionsShowLoginDialogDescription")]
        ShowLoginDialog,
        /// <summary>
        /// Show a message indicating that access is denied
        /// </summary>
        [EnumDisplayName("AccessDeniedActionsShowAccessDeniedMessage", "AccessDeniedActionsShowAccessDeniedMessageDescription")]
        ShowAccessDeniedMessage,
        // The names the security manager and its tool use for None and ShowAccessDeniedMessage.
        DoNothing = None,
        ShowMessageBox = ShowAccessDeniedMessage
    }
}
