using Peldevio.ApplicationFramework.Interfaces;

/// <summary>
/// Helper class to store the popup scren
/// and the visibility state.
/// </summary>
internal class PopupState
{
    /// <summary>
    /// Gets or sets the screen.
    /// </summary>
    /// <value>The screen.</value>
    public IScreen Screen { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the popup screen is open.
    /// </summary>
    /// <value><c>true</c> if the popup screen is open; otherwise, <c>false</c>.</value>
    public bool IsOpen { get; set; }
}
