namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// What happens to a control when the current user lacks its security groups. Names that
    /// stand on one line are the same mode.
    /// </summary>
    public enum VisibilityModes
    {
        /// <summary>The security manager's VisibilityOnAccessDenied applies.</summary>
        Unspecified = 0,
        UseMaskVisiblility = Unspecified,
        Default = Unspecified,

        /// <summary>The control stays as it is.</summary>
        DoNotChangeWhenAccessDenied = 1,
        UseDefaultVisibility = DoNotChangeWhenAccessDenied,

        /// <summary>The control is disabled.</summary>
        Disable = 2,
        Enabled = Disable,

        /// <summary>The control is hidden; it is shown only if the user has access.</summary>
        Hide = 3,
        Visible = Hide,
        Invisible = Hide,
        IfUserHasAccess = Hide,

        /// <summary>Returned for a control the current user may use.</summary>
        SecurityAccessGranted = 4,

        /// <summary>The control is collapsed (takes no room) when access is denied.</summary>
        Collapsed = 5
    }
}
