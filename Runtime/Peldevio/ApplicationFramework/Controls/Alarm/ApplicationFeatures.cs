namespace Peldevio.ApplicationFramework.Controls.Alarm
{
    /// <summary>
    /// External numbers of the features (ISecuredFeature.ExternalId). The other runtime features
    /// return theirs as literals (1033, 1050, 1052); this one's number is not given anywhere, so it
    /// takes the free number between them.
    /// </summary>
    public enum ApplicationFeatures
    {
        ShowMillisecondsInAlarmViewer = 1051
    }
}
