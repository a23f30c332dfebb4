namespace Peldevio.ApplicationFramework.Tools.Debugger
{
    /// <summary>
    /// Which project file the debugger opens.
    /// </summary>
    public enum RunMethodPerspective
    {
        /// <summary>
        /// The project generated for the current target ("&lt;project name&gt;.csproj").
        /// </summary>
        RunGeneratedProject
    }
}
