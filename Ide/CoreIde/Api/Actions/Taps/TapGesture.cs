namespace CoreIde.Api.Actions.Taps
{
    /// <summary>
    /// The tap gesture's action: the event name an action on a tapped element is created under.
    /// No code shows the name, so it stands as its own member name.
    /// </summary>
    public static class TapGesture
    {
        public const string TapActionName = "TapActionName";
    }
}
