namespace Peldevio.ApplicationFramework.Interfaces.Help
{
    /// <summary>
    /// A view that launches its own help instead of the IDE's context help (the script and macro editors implement it).
    /// </summary>
    public interface IAlternativeHelpProvider
    {
        void LaunchHelp();
    }
}
